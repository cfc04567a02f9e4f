/*
 * A compare validation whose ErrorMessage holds a numeric string-table id. FormatErrorMessage
 * loads that entry, or id 1006 when ErrorMessage is not a number, and ignores the property name.
 * GetClientValidationRules emits a "customcompare" rule with OtherProperty as the compareto
 * parameter.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    /// <summary>
    /// Falls back to id 1006; the client message is resolved when the client rules are built.
    /// </summary>
    public class CustomCompareAttribute : CompareAttribute
    {
        private string _errorMessage;

        public CustomCompareAttribute(string otherProperty)
            : base(otherProperty)
        {
            // Named arguments such as ErrorMessage are assigned after the constructor runs, so
            // this sees the base value. StringTable.Instance must already be set when the
            // attribute is created.
            int lid = 0;
            if (int.TryParse(ErrorMessage, out lid))
            {

                _errorMessage = StringTable.Instance.Load(lid);
            }
            else
            {
                _errorMessage = StringTable.Instance.Load(1006);
            }
        }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            if (int.TryParse(ErrorMessage, out lid))
            {

                return StringTable.Instance.Load(lid);
            }
            return StringTable.Instance.Load(1006);
        }

        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            var rule = new NamedcompareValidationRule(FormatErrorMessage(metadata.GetDisplayName()), OtherProperty, "customcompare");
            return new[] { rule };
        }
    }
}
