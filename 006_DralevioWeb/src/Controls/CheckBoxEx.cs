/*
 * Extends a check box so that a postback can raise a Command event carrying CommandName and
 * CommandArgument from view state. The event also bubbles up to parent controls such as repeaters.
 * When either value is unset, the postback raises CheckedChanged instead. Command handlers live in
 * a private delegate that is updated with lock-free compare-and-swap loops.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [DefaultProperty("Text"), 
    ToolboxData("<{0}:CheckBoxEx runat=server/>")]
    public class CheckBoxEx : CheckBox, IPostBackEventHandler 
    {
        /// <summary>
        /// Kept in view state so it survives postbacks; it is null until set.
        /// </summary>
        public string CommandArgument 
        {
            get 
            {
                return ViewState["CommandArgument"] as string;
            }
            set 
            {
                ViewState["CommandArgument"] = value;
            }
        }

        public string CommandName 
        {
            get 
            {
                return ViewState["CommandName"] as string;
            }
            set 
            {
                ViewState["CommandName"] = value;
            }
        }

        /// <summary>
        /// Both values must be non-null to take the command path, and an empty string counts as
        /// set. eventArgument is ignored.
        /// </summary>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) 
        {
            string ls_Name = CommandName;
            string ls_Argument = CommandArgument;

            if (ls_Name == null || ls_Argument == null)
                OnCheckedChanged(EventArgs.Empty);
            else
                OnCommand(new CommandEventArgs(ls_Name, ls_Argument));    
        }

        private CommandEventHandler CommandHandlers;
        public event CommandEventHandler Command 
        {
            add 
            {
                CommandEventHandler lk_CommandHandlers = CommandHandlers;
                CommandEventHandler lk_NewCommandHandler;
                CommandEventHandler lk_OldCommandHandler;

                // CompareExchange returns the value it found. The loop retries until that equals
                // the snapshot, which proves no other thread replaced CommandHandlers between the
                // read and the swap, so the combined delegate was stored.
                do 
                {
                    lk_OldCommandHandler = lk_CommandHandlers;
                    lk_NewCommandHandler = (CommandEventHandler)Delegate.Combine( lk_OldCommandHandler, value );
                    lk_CommandHandlers = System.Threading.Interlocked.CompareExchange<CommandEventHandler>(
                        ref CommandHandlers,
                        lk_NewCommandHandler,
                        lk_OldCommandHandler
                         );
                } 
                while ((object)lk_CommandHandlers != (object)lk_OldCommandHandler);
            }
            remove
            {
                CommandEventHandler lk_CommandHandlers = CommandHandlers;
                CommandEventHandler lk_NewCommandHandler;
                CommandEventHandler lk_OldCommandHandler;

                do 
                {
                    lk_OldCommandHandler = lk_CommandHandlers;
                    // Removing the last handler leaves CommandHandlers null, so OnCommand skips
                    // the direct call.
                    lk_NewCommandHandler = (CommandEventHandler)Delegate.Remove(lk_OldCommandHandler, value);
                    lk_CommandHandlers = System.Threading.Interlocked.CompareExchange<CommandEventHandler>(
                        ref CommandHandlers, 
                        lk_NewCommandHandler, 
                        lk_OldCommandHandler
                        );
                } 
                while ((object)lk_CommandHandlers != (object)lk_OldCommandHandler);
            }
        }

        protected virtual void OnCommand (CommandEventArgs e)
        {
            if (CommandHandlers != null) 
                CommandHandlers(this, e);
            
            // Bubbling lets a containing RepeaterItem turn this into an item command, even when no
            // handler is attached here.
            RaiseBubbleEvent(this, e);
        }
    }
}
