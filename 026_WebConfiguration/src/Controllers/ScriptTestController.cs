using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Web.Mvc;
using Dralevio.Common;
using RenmeVan;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers
{
    public class ScriptTestController : Controller
    {
        #region Test
        public virtual ActionResult Index()
        {
            return View();

        }

        #endregion

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "ScriptTest";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ScriptTestController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected ScriptTestController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            IT4MVCActionResult callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ScriptTestController Actions
        {
            get { return MVC.ScriptTest; }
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
        }

        #endregion
    }
}
