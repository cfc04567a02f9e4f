/*
 * Extends Repeater with an edit row and a selected row. Items whose index matches EditItemIndex or
 * SelectedItemIndex are created as EditItem or SelectedItem and filled from EditItemTemplate or
 * SelectedItemTemplate, falling back to ItemTemplate. Both indexes persist in view state, where -1
 * means none. Item commands named edit, update, cancel, delete or select, in any letter case,
 * raise matching events after the normal ItemCommand. Setting an index does not rebuild existing
 * items itself; the row types change only when items are created again.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ToolboxData("<{0}:EditRepeater runat=server></{0}:EditRepeater>")]
    public class EditRepeater : Repeater 
    {
        /// <summary>
        /// OnItemCommand compares these against the lower-cased CommandName, so they must stay
        /// lower case.
        /// </summary>
        public const string EditCommandName = "edit";
        public const string UpdateCommandName = "update";
        public const string CancelCommandName = "cancel";
        public const string DeleteCommandName = "delete";
        public const string SelectCommandName = "select";

		/// <summary>
		/// Keys into the inherited Events list, one object identity per event.
		/// </summary>
		private static object EventEditCommand = new object();
	    private static object EventUpdateCommand = new object();
	    private static object EventCancelCommand = new object();
	    private static object EventDeleteCommand = new object();
        private static object EventSelectCommand = new object();

        public EditRepeater()
            : base()
        {
            // -1 means no row is in edit or selected state, the same value LoadIndex returns when
            // nothing is stored.
            mi_EditItemIndex = -1;
            mi_SelectedItemIndx = -1;
        }

        private ITemplate mk_EditItemTemplate;
        [ TemplateContainer(typeof(RepeaterItem)), PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate EditItemTemplate
        {
            set
            {
                mk_EditItemTemplate = value;
            }
            get
            {
                return mk_EditItemTemplate;
            }
        }
        private ITemplate mk_SelectedItemTemplate;
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(RepeaterItem))]
        public ITemplate SelectedItemTemplate
        {
            set
            {
                mk_SelectedItemTemplate = value;
            }
            get
            {
                return mk_SelectedItemTemplate;
            }
        }
        private int mi_EditItemIndex;
        private int mi_SelectedItemIndx;

        /// <summary>
        /// Returns the int stored under the key, or -1 when the key is absent or holds another
        /// type.
        /// </summary>
        private int LoadIndex(string as_Key)
        {
		    object lk_Value = ViewState[as_Key];
		
		    if (lk_Value is int)
			    return (int)lk_Value;

		    return -1;
	    }

	    /// <summary>
	    /// Negative values are removed instead of stored, so the default costs no view state.
	    /// Example: -5 is removed and read back as -1.
	    /// </summary>
	    private void SaveIndex(string as_Key, int ai_Value)
        {
		    if (ai_Value < 0) {    
                ViewState.Remove(as_Key);
	            return;
            }
    	
	        ViewState[as_Key] = ai_Value;
	    }

        /// <summary>
        /// The indexes are read only after base.LoadViewState, because that call is what fills
        /// ViewState.
        /// </summary>
        protected override void LoadViewState(object savedState) 
        {
            base.LoadViewState(savedState);
            mi_EditItemIndex = LoadIndex("edtidx");
            mi_SelectedItemIndx = LoadIndex("selidx");
        }

        /// <summary>
        /// The indexes must be written into ViewState before base.SaveViewState serializes it, or
        /// this request's changes would be lost.
        /// </summary>
        protected override object SaveViewState() 
        {
            SaveIndex("edtidx", mi_EditItemIndex);
            SaveIndex("selidx", mi_SelectedItemIndx);
            return base.SaveViewState();
        }

        /// <summary>
        /// Any value below 0 comes back as -1 after a postback, and a value past the last item
        /// matches no row.
        /// </summary>
        public int EditItemIndex {
            set {
                mi_EditItemIndex = value;
            }
            get {    
                    return mi_EditItemIndex;
            }
        }

        public int SelectedItemIndex {
            set {
                mi_SelectedItemIndx = value;
            }
            get {    
                return mi_SelectedItemIndx;
            }
        }

	    protected virtual void OnEditCommand(RepeaterCommandEventArgs e)
	    {
		    RepeaterCommandEventHandler lk_EditCommandHandler = (RepeaterCommandEventHandler)Events[EventEditCommand];
		    if (lk_EditCommandHandler != null) 
			    lk_EditCommandHandler(this,e);
        }

        protected virtual void OnUpdateCommand(RepeaterCommandEventArgs e)
	    {
		    RepeaterCommandEventHandler lk_EditCommandHandler = (RepeaterCommandEventHandler)Events[EventUpdateCommand];
		    if (lk_EditCommandHandler != null) 
			    lk_EditCommandHandler(this,e);
        }

        protected virtual void OnCancelCommand(RepeaterCommandEventArgs e)
	    {
		    RepeaterCommandEventHandler lk_EditCommandHandler = (RepeaterCommandEventHandler)Events[EventCancelCommand];
		    if (lk_EditCommandHandler != null) 
			    lk_EditCommandHandler(this,e);
        }

        protected virtual void OnDeleteCommand(RepeaterCommandEventArgs e)
	    {
		    RepeaterCommandEventHandler lk_EditCommandHandler = (RepeaterCommandEventHandler)Events[EventDeleteCommand];
		    if (lk_EditCommandHandler != null) 
			    lk_EditCommandHandler(this,e);
        }
        
        protected virtual void OnSelectCommand(RepeaterCommandEventArgs e)
	    {
		    RepeaterCommandEventHandler lk_EditCommandHandler = (RepeaterCommandEventHandler)Events[EventSelectCommand];
		    if (lk_EditCommandHandler != null) 
			    lk_EditCommandHandler(this,e);
        }
        
        /// <summary>
        /// Base ItemCommand handlers run first. A null name becomes empty and matches nothing.
        /// Example: "Edit" lowers to "edit" and raises EditCommand.
        /// </summary>
        protected override void OnItemCommand(RepeaterCommandEventArgs e) 
        {
            base.OnItemCommand (e);
            switch ((e.CommandName ?? string.Empty).ToLower()) 
            {
                case EditCommandName:
                    OnEditCommand(e);
                    break;
                case UpdateCommandName:
                    OnUpdateCommand(e);
                    break;
                case CancelCommandName:
                    OnCancelCommand(e);
                    break;
                case DeleteCommandName:
                    OnDeleteCommand(e);
                    break;
                case SelectCommandName:
                    OnSelectCommand(e);
                    break;
            }
        }

        /// <summary>
        /// Handlers are stored in the inherited Events list under the static key, so no per-event
        /// field is needed.
        /// </summary>
        public event RepeaterCommandEventHandler EditCommand 
	    {
	        add 
		    {
			    Events.AddHandler(EventEditCommand, value);
	        }
	        remove 
		    {
			    Events.RemoveHandler(EventEditCommand, value);
            }
        }
	    public event RepeaterCommandEventHandler CancelCommand 
	    {
	        add 
		    {
			    Events.AddHandler(EventCancelCommand, value);
	        }
	        remove 
		    {
			    Events.RemoveHandler(EventCancelCommand,value);
            }
        }
	    public event RepeaterCommandEventHandler DeleteCommand 
	    {
	        add 
		    {
			    Events.AddHandler(EventDeleteCommand, value);
	        }
	        remove 
		    {
			    Events.RemoveHandler(EventDeleteCommand,value);
            }
        }
	    public event RepeaterCommandEventHandler UpdateCommand 
	    {
			add
			{
			    Events.AddHandler(EventUpdateCommand,value);
            }
			remove
			{
			    Events.RemoveHandler(EventUpdateCommand,value);
			}
        }

        public event RepeaterCommandEventHandler SelectCommand 
	    {
			add
			{
			    Events.AddHandler(EventSelectCommand,value);
            }
			remove
			{
			    Events.RemoveHandler(EventSelectCommand,value);
			}
        }

        protected override void CreateChildControls()
        {            
            base.CreateChildControls ();  	    
	    }

        /// <summary>
        /// Only plain and alternating rows are promoted; headers, footers and separators keep their
        /// type. Edit wins over select: if both indexes are 2, row 2 becomes an EditItem.
        /// </summary>
        protected override RepeaterItem CreateItem(int itemIndex, ListItemType itemType)
        {
            if (itemType == ListItemType.Item || itemType == ListItemType.AlternatingItem) 
            {
                if (itemIndex == EditItemIndex) 
                    return base.CreateItem(itemIndex, ListItemType.EditItem);
                
                if (itemIndex == SelectedItemIndex) 
                    return base.CreateItem(itemIndex, ListItemType.SelectedItem);
            }

            return base.CreateItem(itemIndex, itemType);
        }

        /// <summary>
        /// Edit and selected rows use their own template; every other type goes to the base
        /// Repeater, which picks the standard template for that type.
        /// </summary>
        protected override void InitializeItem(RepeaterItem item)
        {
            ITemplate lk_Template = null;
            switch (item.ItemType) 
            {
                case ListItemType.EditItem :
					lk_Template = EditItemTemplate;
					break;
                case ListItemType.SelectedItem:
                    lk_Template = SelectedItemTemplate;
                    break;
                default :
					base.InitializeItem(item) ; 
                    return;
		    }
		    //It is possible that EditItemType and SelectedItemType is null.  
		    //In such a case, fall back to ItemTemplate
		    if (lk_Template == null)
                lk_Template = ItemTemplate;

		    // With no ItemTemplate either, the row stays empty.
		    if (lk_Template != null)
                lk_Template.InstantiateIn(item);
	    }
    }
}
