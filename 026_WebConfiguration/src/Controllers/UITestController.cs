using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Mvc;

namespace Web.Configuration.Controllers
{
    /// <summary>
    /// The page that shows the site's controls for trying them out.
    /// </summary>
    public class UITestController : Controller
    {
        public virtual ActionResult Index()
        {
            return View(Views.Index);
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "UITest";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public UITestController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected UITestController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views
        {
            get { return s_views; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string Index = "Index";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames
        {
            public readonly string Index = "~/Views/UITest/Index.cshtml";
        }

        #endregion
    }
}
