using Dollar=System.String;

namespace Web.Configuration.Controllers
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_StringController : StringController
    {
        public T4MVC_StringController() : base(T4MVC.Dummy.Instance) { }
        public override System.Web.Mvc.ActionResult ChangeLanguage(int Id)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ChangeLanguage);
            callInfo.RouteValueDictionary.Add("Id", Id);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult LoadStringTable(int[] values)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.LoadStringTable);
            callInfo.RouteValueDictionary.Add("values", values);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult LoadStringTableByLanguage(int lang, string stringIds)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.LoadStringTableByLanguage);
            callInfo.RouteValueDictionary.Add("lang", lang);
            callInfo.RouteValueDictionary.Add("stringIds", stringIds);
            return callInfo;
        }
    }
}
