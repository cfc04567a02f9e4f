/*
 * Keeps a set of registered command contexts and tracks which one is current. Selecting a context
 * activates it, deactivates every other registered context and then raises
 * CurrentCommandContextChanged.
 */
using System;
using System.Collections.Generic;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Commands
{
    public class CommandContextManager : ICommandContextManager
    {
        /// <summary>
        /// This is a set, so registering the same context twice keeps only one entry.
        /// </summary>
        private HashSet<ICommandContext> commandContexts;
        private ICommandContext currentCommandContext;
        private int verify;

        [Log]
        public CommandContextManager()
        {
            commandContexts = new HashSet<ICommandContext>();
            verify = new System.Random().Next();
        }
        
        /// <summary>
        /// Gets or sets the current command context.
        /// </summary>
        /// <value>The current command context.</value>
        public ICommandContext CurrentCommandContext
        {
            get { return currentCommandContext; }
            // The new context does not have to be registered. It is activated before the others
            // are deactivated, and listeners are notified only after every context has been
            // switched. Assigning the same context again repeats both the activation and the
            // event.
            set
            {
                currentCommandContext = value;

                currentCommandContext.Activate();

                foreach (var cc in commandContexts)
                {
                    if (!ReferenceEquals(cc, currentCommandContext))
                        cc.Deactivate();
                }

                if (CurrentCommandContextChanged != null)
                    CurrentCommandContextChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Registers the context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        public void RegisterContext(ICommandContext commandContext)
        {
            commandContexts.Add(commandContext);
        }

        /// <summary>
        /// Unregisters the context.
        /// </summary>
        /// <param name="commandContext">The command context.</param>
        public void UnregisterContext(ICommandContext commandContext)
        {
            if (commandContexts.Contains(commandContext))
                commandContexts.Remove(commandContext);
        }

        public event EventHandler CurrentCommandContextChanged;
    }
}
