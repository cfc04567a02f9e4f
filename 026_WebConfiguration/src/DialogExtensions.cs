using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace Web.Configuration
{
    /// <summary>
    /// The form of a list editor's dialog. It posts to the action that takes the dialog (the
    /// dialog's action with Action for Dialog, e.g. UrlDialog to UrlAction, unless one is named)
    /// the action type the controller chose and the indexes the dialog was opened with.
    /// </summary>
    public static class DialogExtensions
    {
        private static readonly string[] Indexes = { "selectedIndex", "selectedParentIndex", "selectedCapIndex" };

        public static MvcForm BeginDialogForm(this HtmlHelper html, string action = null, string actionType = null)
        {
            var routeData = html.ViewContext.RouteData;
            var request = html.ViewContext.HttpContext.Request;
            MvcForm form = html.BeginForm(action ?? routeData.GetRequiredString("action").Replace("Dialog", "Action"), routeData.GetRequiredString("controller"));
            html.ViewContext.Writer.Write(Hidden("actionType", actionType ?? html.ViewData["actionType"] ?? html.ViewData["action"] ?? request["actionType"]));
            foreach (string index in Indexes)
                if (request[index] != null)
                    html.ViewContext.Writer.Write(Hidden(index, request[index]));
            return form;
        }

        private static string Hidden(string name, object value)
        {
            return string.Format("<input type=\"hidden\" name=\"{0}\" value=\"{1}\" />", name, HttpUtility.HtmlAttributeEncode(Convert.ToString(value)));
        }
    }
}
