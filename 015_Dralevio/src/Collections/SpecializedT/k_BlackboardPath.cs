/*
 * Applies the shared k_Path helpers to blackboard key paths. Each method passes SeparatorChar as
 * the separator argument and returns or outputs exactly what that helper gives. Because the
 * separator is a public static field that is read on every call, changing it changes how every
 * later call splits or joins paths.
 */
using System;

namespace Dralevio.Collections.SpecializedT
{
    #region Classes

    public static class k_BlackboardPath
    {
        #region Fields

        /// <summary>
        /// This field is not readonly, so any assignment affects all callers in the process from
        /// then on.
        /// </summary>
        public  static char      SeparatorChar   = '.';

        /// <summary>
        /// None of these methods read this field. If SeparatorChar changes, this string must be
        /// updated separately to stay in step.
        /// </summary>
        public static string     SeparatorString = ".";

        #endregion Fields

        #region Methods

        public static string Combine(string as_Path1, string as_Path2)
        {
            return Common.k_Path.Combine(SeparatorChar, as_Path1, as_Path2);
        }

        public static string GetName(string as_Path)
        {
            return Common.k_Path.GetName(SeparatorChar, as_Path);
        }

        public static string GetParentPath(string as_Path)
        {
            return Common.k_Path.GetParentPath(SeparatorChar, as_Path);
        }

        public static string GetRelativePath(string as_BasePath, string as_Path)
        {
            return Common.k_Path.GetRelativePath(SeparatorChar, as_BasePath, as_Path);
        }

        public static void Split(string as_Path, out string as_ParentPath, out string as_Name)
        {
            Common.k_Path.Split(SeparatorChar, as_Path, out as_ParentPath, out as_Name);
        }

        /// <summary>
        /// Both out values come straight from k_Path.SplitWS, as Split's come from k_Path.Split.
        /// </summary>
        public static void SplitWS(string as_Path, out string as_ParentPath, out string as_Name)
        {
            Common.k_Path.SplitWS(SeparatorChar, as_Path, out as_ParentPath, out as_Name);
        }

        #endregion Methods
    }

    #endregion Classes
}
