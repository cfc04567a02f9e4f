/*
 * Client adapter for CustomStringLengthAttribute. The constructor builds separate maximum and
 * minimum messages, each from the numeric ErrorMessage id or the defaults 1004 and 1005. Each
 * message is formatted with its own bound as {0}, and a bound of zero or less leaves its message
 * null. A single "customstringlength" rule carries both bounds and both messages.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomStringLengthValidator : DataAnnotationsModelValidator<CustomStringLengthAttribute>
    {
        private readonly string _errorMessageMin;
        private readonly string _errorMessageMax;

        public CustomStringLengthValidator(ModelMetadata metadata, ControllerContext context, CustomStringLengthAttribute attribute)
            : base(metadata, context, attribute)
        {
            int lid = 0;
            string errMessage;
            if (Attribute.MaximumLength > 0)
            {

                if (int.TryParse(attribute.ErrorMessage, out lid))
                {

                    errMessage = StringTable.Instance.Load(lid);
                }
                else
                {
                    errMessage = StringTable.Instance.Load(1004);
                }

                // Example: template "At most {0} characters" with MaximumLength 20 gives "At most
                // 20 characters".
                _errorMessageMax = string.Format(errMessage, Attribute.MaximumLength.ToString());
            }

            if (Attribute.MinimumLength > 0)
            {
                if (int.TryParse(attribute.ErrorMessage, out lid))
                {

                    errMessage = StringTable.Instance.Load(lid);
                }
                else
                {
                    errMessage = StringTable.Instance.Load(1005);
                }

                _errorMessageMin = string.Format(errMessage, Attribute.MinimumLength.ToString());
            }
        
        }

        public override IEnumerable<ModelClientValidationRule> GetClientValidationRules()
        {
            // Both lengths are sent even when zero, e.g. "0" for an unset minimum alongside a null
            // message.
            var rule = new NamedStringLengthValidationRule(Attribute.MaximumLength.ToString(), _errorMessageMax, Attribute.MinimumLength.ToString(), _errorMessageMin, "customstringlength");
            return new[] { rule };
        }
    }
}
