/*
 * Builds the length message only for bounds above zero: id 1004 for the maximum, then id 1005
 * after a space for the minimum. A numeric ErrorMessage replaces both parts with that one entry.
 * The text is formatted with {0} as MaximumLength and {1} as MinimumLength, and is empty when both
 * are zero.
 */
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace RenmeVan.Validation
{
    public class CustomStringLengthAttribute : StringLengthAttribute
    {
        public CustomStringLengthAttribute(int maximumLength)
            : base(maximumLength)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            string errMessage = "";

            if (this.MaximumLength > 0)
            {
                if (int.TryParse(ErrorMessage, out lid))
                {
                    errMessage = StringTable.Instance.Load(lid);
                }
                else
                {
                    errMessage = StringTable.Instance.Load(1004);
                }
            }

            if (this.MinimumLength > 0)
            {
                if (errMessage != "")
                {
                    errMessage += " ";
                }

                if (int.TryParse(ErrorMessage, out lid))
                {
                    errMessage = StringTable.Instance.Load(lid);
                }
                else
                {
                    errMessage += StringTable.Instance.Load(1005);
                }

            }

            // Example: max 50, min 5 and templates "Max {0}." and "Min {1}." give "Max 50. Min 5."
            return string.Format(errMessage, this.MaximumLength.ToString(), this.MinimumLength.ToString());

        }
    }
}
