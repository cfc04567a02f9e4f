using System;

namespace Dralevio.Common
{
    public static class StringExt
    {
        /// <summary>
        /// The text with the character at its end, added when it is not there.
        /// </summary>
        public static string EnsureEnds(this string as_Text, char ac_End)
        {
            return as_Text.Length != 0 && as_Text[as_Text.Length - 1] == ac_End ? as_Text : as_Text + ac_End;
        }

        /// <summary>
        /// The text without the character at its end, when it is there.
        /// </summary>
        public static string RemoveEnd(this string as_Text, char ac_End)
        {
            return as_Text.Length != 0 && as_Text[as_Text.Length - 1] == ac_End ? as_Text.Substring(0, as_Text.Length - 1) : as_Text;
        }
    }
}
