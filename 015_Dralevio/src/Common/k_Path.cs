using System;

namespace Dralevio.Common
{
    /// <summary>
    /// Paths of names joined by a separator, such as "a.b.c".
    /// </summary>
    public static class k_Path
    {
        public static string Combine(char ac_Separator, string as_Path1, string as_Path2)
        {
            if (string.IsNullOrEmpty(as_Path1))
                return as_Path2;
            if (string.IsNullOrEmpty(as_Path2))
                return as_Path1;
            return as_Path1.TrimEnd(ac_Separator) + ac_Separator + as_Path2.TrimStart(ac_Separator);
        }

        public static string GetName(char ac_Separator, string as_Path)
        {
            return as_Path.Substring(as_Path.LastIndexOf(ac_Separator) + 1);
        }

        /// <summary>
        /// Empty for a path of one name.
        /// </summary>
        public static string GetParentPath(char ac_Separator, string as_Path)
        {
            int li_Index = as_Path.LastIndexOf(ac_Separator);
            return li_Index < 0 ? string.Empty : as_Path.Substring(0, li_Index);
        }

        /// <summary>
        /// The part of the path below the base path; null when the path is not below it.
        /// </summary>
        public static string GetRelativePath(char ac_Separator, string as_BasePath, string as_Path)
        {
            if (string.IsNullOrEmpty(as_BasePath))
                return as_Path;
            if (as_Path == as_BasePath)
                return string.Empty;
            string ls_Prefix = as_BasePath.TrimEnd(ac_Separator) + ac_Separator;
            return as_Path.StartsWith(ls_Prefix, StringComparison.Ordinal) ? as_Path.Substring(ls_Prefix.Length) : null;
        }

        public static void Split(char ac_Separator, string as_Path, out string as_ParentPath, out string as_Name)
        {
            as_ParentPath = GetParentPath(ac_Separator, as_Path);
            as_Name = GetName(ac_Separator, as_Path);
        }

        /// <summary>
        /// Like Split, but the parent path keeps its trailing separator.
        /// </summary>
        public static void SplitWS(char ac_Separator, string as_Path, out string as_ParentPath, out string as_Name)
        {
            int li_Index = as_Path.LastIndexOf(ac_Separator);
            as_ParentPath = as_Path.Substring(0, li_Index + 1);
            as_Name = as_Path.Substring(li_Index + 1);
        }
    }
}
