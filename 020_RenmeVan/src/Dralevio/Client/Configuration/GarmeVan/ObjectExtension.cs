/*
 * Extension methods that treat both a null reference and DBNull.Value as missing, plus the negated
 * test.
 */
using System;

namespace Dralevio.Client.Configuration.GarmeVan
{
#pragma warning disable 1591
    static class ObjectExtension
    {
        public static bool IsDbNull(this object obj)
        {
            return (obj == null) || (obj == DBNull.Value);
        }
        public static bool IsNotDbNull(this object obj)
        {
            return !((obj == null) || (obj == DBNull.Value));
        }
    }

#pragma warning restore 1591
}
