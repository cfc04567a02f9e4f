/*
 * A range check that keeps the base validation but loads its message from the string-table id in
 * ErrorMessage, or id 1003, ignoring the field name.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRangeAttribute : RangeAttribute
    {
        public CustomRangeAttribute(double minimum, double maximum)
            : base(minimum, maximum)
        {
        }

        public CustomRangeAttribute(int minimum, int maximum)
            : base(minimum, maximum)
        {
        }

        public CustomRangeAttribute(System.Type type, string minimum, string maximum)
            : base(type, minimum, maximum)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            string errMessage = "";
            if (int.TryParse(ErrorMessage, out lid))
            {
                errMessage = StringTable.Instance.Load(lid);
            }
            else
            {
                errMessage = StringTable.Instance.Load(1003);
            }

            // Example: template "Between {0} and {1}" with minimum 1 and maximum 10 gives "Between
            // 1 and 10".
            return string.Format(errMessage, this.Minimum, this.Maximum);
        }
    }
}
