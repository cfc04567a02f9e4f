using Dollar=System.String;

namespace Web.Configuration.Controllers
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.Runtime.CompilerServices.CompilerGenerated]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_ActivatorDeviceController : ActivatorDeviceController
    {
        public T4MVC_ActivatorDeviceController() : base(T4MVC.Dummy.Instance) { }
        public override System.Web.Mvc.JsonResult ActivatorAdds()
        {
            T4MVC_JsonResult result = new T4MVC_JsonResult(Area, Name, ActionNames.ActivatorAdds);
            return result;
        }
        public override System.Web.Mvc.JsonResult ActivatorRemoves(string activators)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.ActivatorRemoves);
            callInfo.RouteValueDictionary.Add("activators", activators);
            return callInfo;
        }
    }
}
