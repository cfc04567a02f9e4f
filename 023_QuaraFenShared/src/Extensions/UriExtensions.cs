/*
 * Returns the URI of the folder holding a URI's path, for absolute or relative URIs.
 */
using System;
using System.IO;

namespace QuaraFen.Shared.Extensions
{
    public static class UriExtensions
    {
        public static Uri GetParent(this Uri uri)
        {
            if (uri.IsAbsoluteUri)
                return new Uri(uri, (Path.GetDirectoryName(uri.AbsolutePath) ?? "/").Replace('\\', '/'));
            else
                return new Uri((Path.GetDirectoryName(uri.OriginalString) ?? "/").Replace('\\', '/'), UriKind.Relative);
        }
    }
}
