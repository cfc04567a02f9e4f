/*
 * Flattens a rich-text XAML string into one paragraph. It keeps the markup before the first Run,
 * strips every Paragraph and Section tag, puts that prefix back, and ends with one closing
 * Paragraph and one closing Section. Input with no Run past position zero comes back unchanged.
 */
using System;
using System.Text.RegularExpressions;
namespace QuaraFen.Shared.Ui.Helper
{
    public class RichTextBoxHelper
    {
        public static string RemoveNewLines(string xamlContent)
        {
            if (string.IsNullOrEmpty(xamlContent))
            {
                return xamlContent;
            }

            string newXaml = xamlContent;

            string startingTags = "";
            try
            {
                // Throws when "<Run" is missing or is the very first text; the catch then returns
                // the input as is.
                startingTags = GetStartingTags(newXaml);

                newXaml = RemoveXmlTag(newXaml, "Paragraph");
                newXaml = RemoveXmlTag(newXaml, "Section");

                newXaml = startingTags + newXaml;

                newXaml = AppendClosingTag(newXaml, "Paragraph");
                newXaml = AppendClosingTag(newXaml, "Section");
            }
            catch (ArgumentException)
            {
                return xamlContent;
            }

            return newXaml;
        }

        private static string GetStartingTags(string newXaml)
        {
            int loc = newXaml.IndexOf("<Run");
            if (loc <= 0)
            {
                throw new ArgumentException("Does not contain a Run tag.");
            }
            return newXaml.Substring(0, loc);
        }
        private static string AppendClosingTag(string xml, string p)
        {
            return xml + "</" + p + ">";
        }

        private static string RemoveXmlTag(string xml, string tag)
        {
            // Matches both a bare tag and one with attributes, such as "<Paragraph Margin=\"0\">".
            string restult = Regex.Replace(xml, "<" + tag + "(\\s+?(.+?))?>", "");
            restult = restult.Replace("</" + tag + ">", "");
            return restult;
        }
    }
}
