/*
 * Client adapter for CustomRequiredAttribute. It resolves the message once at construction, from
 * the numeric ErrorMessage id or id 1000, and sends it in a parameterless "customrequired" rule.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRequiredValidator : DataAnnotationsModelValidator<CustomRequiredAttribute>
    {
        private readonly string _errorMessage;

        public CustomRequiredValidator(ModelMetadata metadata, ControllerContext context, CustomRequiredAttribute attribute)
            : base(metadata, context, attribute)
        {
            int lid = 0;
            if (int.TryParse(attribute.ErrorMessage, out lid))
            {

                _errorMessage = StringTable.Instance.Load(lid);
            }
            else
            {
                _errorMessage = StringTable.Instance.Load(1000);
            }
        }

        public override IEnumerable<ModelClientValidationRule> GetClientValidationRules()
        {
            var rule = new NamedValidationRule(_errorMessage, "customrequired");
            return new[] { rule };
        }

    }
}
