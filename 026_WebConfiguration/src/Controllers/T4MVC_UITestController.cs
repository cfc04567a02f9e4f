#pragma warning disable 1591

namespace Web.Configuration.Controllers
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode()]
    public class T4MVC_UITestController : Web.Configuration.Controllers.UITestController
    {
        public T4MVC_UITestController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Index()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Index);
        }

    }
}

#pragma warning restore 1591
