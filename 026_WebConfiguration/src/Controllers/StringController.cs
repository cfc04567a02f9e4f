using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;
using Microsoft.Win32;
using Dralevio.Client.Configuration.GarmeVan;

namespace Web.Configuration.Controllers
{
    /// <summary>
    /// The site's language and its strings for the page's scripts.
    /// </summary>
    public class StringController : Controller
    {
        /// <summary>
        /// Makes Id the language of the site and of the kiosk (its LocaleID, which the main page
        /// reads) and shows the main page again; a configuration that TryUpdateConfig marked
        /// with the change is kept over it.
        /// </summary>
        public virtual ActionResult ChangeLanguage(int Id)
        {
            MvcApplication.StringTable.ActiveLcid = Id;
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\" + Utilities.SubKeyName, "LocaleID", Id.ToString());
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// The strings of the ids in the active language, by id.
        /// </summary>
        public virtual JsonResult LoadStringTable(int[] values)
        {
            return Json((values ?? new int[0]).Distinct().ToDictionary(id => id.ToString(), id => MvcApplication.StringTable[id]), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The strings of the ids (separated by commas) in the language lang, by id.
        /// </summary>
        public virtual JsonResult LoadStringTableByLanguage(int lang, string stringIds)
        {
            return Json((stringIds ?? "").Split(',').Where(id => id.Trim().Length > 0).Select(id => int.Parse(id)).Distinct()
                .ToDictionary(id => id.ToString(), id => MvcApplication.StringTable.Load(id, lang)), JsonRequestBehavior.AllowGet);
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "String";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public StringController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected StringController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string ChangeLanguage = "ChangeLanguage";
            public readonly string LoadStringTable = "LoadStringTable";
            public readonly string LoadStringTableByLanguage = "LoadStringTableByLanguage";
        }

        #endregion
    }
}
