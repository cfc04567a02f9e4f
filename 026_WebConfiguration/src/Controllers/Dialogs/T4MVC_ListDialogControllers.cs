namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode]
    public class T4MVC_DeleteFolderController : DeleteFolderController
    {
        public T4MVC_DeleteFolderController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex }, { "formCollection", formCollection } } };
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode]
    public class T4MVC_DownloadAllowedController : DownloadAllowedController
    {
        public T4MVC_DownloadAllowedController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode]
    public class T4MVC_ExcludeStringController : ExcludeStringController
    {
        public T4MVC_ExcludeStringController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }
    }
}
