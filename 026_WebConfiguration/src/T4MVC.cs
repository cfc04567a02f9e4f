using S=System;

#pragma warning disable 1591

[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
public interface IT4MVCActionResult
{
    string Action { get; set; }
    string Controller { get; set; }
    System.Web.Routing.RouteValueDictionary RouteValueDictionary { get; set; }
}

internal static class T4MVCHelpers
{
    private static string ProcessVirtualPathDefault(string virtualPath)
    {
        string resolvedVirtualPath = System.Web.VirtualPathUtility.ToAbsolute(virtualPath);
        return resolvedVirtualPath;
    }

    public static bool IsProduction()
    {
        return System.Web.HttpContext.Current != null && !System.Web.HttpContext.Current.IsDebuggingEnabled;
    }
    public static System.Func<string, string> ProcessVirtualPath = ProcessVirtualPathDefault;
}

#pragma warning restore 1591
