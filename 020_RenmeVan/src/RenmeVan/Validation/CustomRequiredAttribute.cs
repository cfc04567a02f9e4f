/*
 * A required check whose message is the string-table entry named by a numeric ErrorMessage, or id
 * 1000, ignoring the field name.
 */
using System.ComponentModel.DataAnnotations;

namespace RenmeVan.Validation
{
    public class CustomRequiredAttribute : RequiredAttribute
    {
        public CustomRequiredAttribute()
        { }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            if (int.TryParse(ErrorMessage, out lid) )
            {

                return StringTable.Instance.Load(lid);
            }
            return StringTable.Instance.Load(1000);

        }
    }
}
