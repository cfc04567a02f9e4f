namespace System.Web.Mvc
{
    /// <summary>
    /// The run-time part of T4MVC that its generated classes call: an action result made by a
    /// T4MVC controller subclass carries the route values of the action it names.
    /// </summary>
    public static class T4Extensions
    {
        public static void InitMVCT4Result(this IT4MVCActionResult result, string area, string controller, string action)
        {
            result.Controller = controller;
            result.Action = action;
            result.RouteValueDictionary = new Routing.RouteValueDictionary { { "Area", area ?? "" }, { "Controller", controller }, { "Action", action } };
        }

        public static IT4MVCActionResult GetT4MVCResult(this ActionResult result)
        {
            var t4Result = result as IT4MVCActionResult;
            if (t4Result == null)
                throw new InvalidOperationException("T4MVC was called incorrectly. The result is no T4MVC action result.");
            return t4Result;
        }

        public static bool FileExists(string virtualPath)
        {
            if (!T4MVCHelpers.IsProduction())
                return false;
            return IO.File.Exists(HttpContext.Current.Server.MapPath(virtualPath));
        }
    }
}
