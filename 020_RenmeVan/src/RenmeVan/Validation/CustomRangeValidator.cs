/*
 * Client adapter for CustomRangeAttribute. The constructor resolves and formats the message once,
 * from the numeric id or 1003, with {0} as Minimum and {1} as Maximum. The rule is sent as
 * "customrange" with min and max parameters.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRangeValidator : DataAnnotationsModelValidator<CustomRangeAttribute>
    {
        private readonly string _errorMessage;

        public CustomRangeValidator(ModelMetadata metadata, ControllerContext context, CustomRangeAttribute attribute)
            : base(metadata, context, attribute)
        {
            int lid = 0;
            string errMessage = "";
            if (int.TryParse(attribute.ErrorMessage, out lid))
            {
                errMessage = StringTable.Instance.Load(lid);
            }
            else
            {
                errMessage = StringTable.Instance.Load(1003);
            }

            _errorMessage = string.Format(errMessage, attribute.Minimum, attribute.Maximum);

        }

        public override IEnumerable<ModelClientValidationRule> GetClientValidationRules()
        {
            // Minimum and Maximum are converted with ToString in the current culture, so a double
            // 2.5 may be sent as "2,5".
            var rule = new NamedRangeValidationRule(_errorMessage, Attribute.Minimum.ToString(),  Attribute.Maximum.ToString(), "customrange");
            return new[] { rule };
        }

    }
}
