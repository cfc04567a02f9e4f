namespace Dralevio.Common
{
    public static class StringExt
    {
        /// <summary>
        /// The text with the character appended unless it already ends with it.
        /// </summary>
        public static string EnsureEnds(this string as_Text, char ac_End)
        {
            return as_Text.Length != 0 && as_Text[as_Text.Length - 1] == ac_End ? as_Text : as_Text + ac_End;
        }
    }
}
