/*
 * Resolves date and time macros by matching the parameter, case-insensitively, against a few fixed
 * keywords, or else by using it as a format string for the local time. Any exception leaves the
 * value null and returns false.
 */
using System;

namespace Dralevio.Common.Text
{
    public class k_DateTimeMacroResolver : IStringMacroResolver
    {
        public bool IsGeneralizable
        {
            get { return false; }
        }

        public bool Resolve(string as_Name, string as_Parameter, out string as_Value)
        {
            try
            {
                // A null parameter throws here and ends in the catch, so the result is false
                // rather than an exception.
                switch (as_Parameter.ToLower())
                {
                    case "now": as_Value = DateTime.Now.ToString();
                        break;
                    case "utcnow": as_Value = DateTime.UtcNow.ToString();
                        break;
                    case "year": as_Value = DateTime.UtcNow.Year.ToString();
                        break;
                    case "month": as_Value = DateTime.UtcNow.Month.ToString();
                        break;
                    case "day": as_Value = DateTime.UtcNow.Day.ToString();
                        break;
                    case "time": as_Value = DateTime.Now.ToLongTimeString();
                        break;
                    // Keyword matching lowercases the parameter, but the format string keeps its
                    // original case, so "MM" and "mm" still differ. A format that DateTime rejects
                    // also ends in the catch.
                    default: as_Value = DateTime.Now.ToString(as_Parameter);
                        break;
                }
                return true;
            }
            catch
            {
                as_Value = null;
                return false;
            }
        }
    }
}
