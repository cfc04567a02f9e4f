/*
 * Treats both a null reference and DBNull.Value as missing, and offers the negated test.
 */
using System;

namespace Dralevio.Longinus.ConfigEditor
{
    internal static class ObjectExtension
    {
        public static bool IsDbNull(this Object obj)
        {
            return obj == null || obj == DBNull.Value;
        }

        public static bool IsNotDbNull(this Object obj)
        {
            return obj != null && obj != DBNull.Value;
        }
    }
}
