/*
 * Provides static helpers for slash-separated paths: splitting into segments, finding the parent,
 * joining two parts, and percent-encoding or decoding each segment while keeping the slashes and
 * any scheme prefix.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace QuaraFen.Shared
{
    public class FileHelper
    {     
        public static string[] GetPathComponents(string path)
        {
            // Edge slashes are trimmed, so "/a/b/" splits to ["a", "b"]; an empty path gives one
            // empty segment.
            var tmp = path.TrimStart('/');
            path = tmp.TrimEnd('/');
            return path.Split('/');
        }

        public static string GetParentPath(string path)
        {
            var components = GetPathComponents(path);
            if (components.Length == 0)
                return string.Empty;

            var items = new List<string>(components);
            // Joins all but the last segment: "/a/b/c" gives "/a/b", and a one-segment path such
            // as "/a" gives "/".
            var currentFolderPath = "/" + Path.Combine(items.GetRange(0, items.Count - 1).ToArray());
            currentFolderPath = currentFolderPath.Replace("\\", "/");
            return currentFolderPath;
        }

        private static bool NameExists(string currentName, string[] list)
        {
            currentName = currentName.Trim(' ').ToLower();
            return list.Any(name => name.Trim(' ').ToLower() == currentName);
        }

        public static string CombinePaths(string firstPart, string secondPart)
        {
            var tmp = firstPart.TrimEnd('/');
            // Exactly one slash joins the parts: ("a/", "/b") gives "a/b".
            return tmp + "/" + secondPart.TrimStart('/');
        }

        private static bool FileNameHasInvalidChars(string name)
        {
            const string invalidChars = "[&\\*\\?\"<>|\\/\\\\:\\+%]";
            Regex regex = new Regex(invalidChars);
            return regex.IsMatch(name);
        }

        private static bool FileNameStartsOrEndsWithDot(string name)
        {
            return name.StartsWith(".") || name.EndsWith(".");
        }

        public static string UrlPathEncode(string path)
        {
            string prefix = "";
            int pos = path.IndexOf("://");
            if (pos > 0)
            {
                pos += 3;
                prefix = path.Substring(0, pos);
                path = path.Substring(pos);
            }
            var components = path.Split('/');
            // Each segment is encoded separately so the slashes survive, and UrlEncode's '+' for a
            // space becomes %20: "my file" gives "my%20file".
            var escapedComponents = from comp in components select HttpUtility.UrlEncode(comp).Replace("+","%20");
            escapedComponents = from comp in escapedComponents select comp.Replace("+", "%2B");
            path = string.Join("/", escapedComponents);
            path = prefix + path;

            return path;
        }

        public static string UrlPathDecode(string path)
        {
            // A literal '+' is escaped first, because UrlDecode would otherwise turn it into a
            // space.
            path = path.Replace("+", "%2B");
            path = HttpUtility.UrlDecode(path);
            return path;
        }
    }
}
