/*
 * A regex check whose message is the string-table entry named by a numeric ErrorMessage, or id
 * 1002; neither the pattern nor the field name is formatted in.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRegularExpressionAttribute : RegularExpressionAttribute
    {
        public CustomRegularExpressionAttribute(string pattern)
            : base(pattern)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            if (int.TryParse(ErrorMessage, out lid))
            {

                return StringTable.Instance.Load(lid);
            }
            return StringTable.Instance.Load(1002);

        }
    }
}
