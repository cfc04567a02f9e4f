/*
 * Client adapter for CustomRegularExpressionAttribute. It resolves the message once at
 * construction, from the numeric ErrorMessage id or id 1002. It then emits a
 * "customregularexpression" rule that passes Attribute.Pattern unchanged as the "pattern"
 * parameter.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRegularExpressionValidator : DataAnnotationsModelValidator<CustomRegularExpressionAttribute>
    {
        private readonly string _errorMessage;

        public CustomRegularExpressionValidator(ModelMetadata metadata, ControllerContext context, CustomRegularExpressionAttribute attribute)
            : base(metadata, context, attribute)
        {
            int lid = 0;
            if (int.TryParse(attribute.ErrorMessage, out lid))
            {

                _errorMessage = StringTable.Instance.Load(lid);
            }
            else
            {
                _errorMessage = StringTable.Instance.Load(1002);
            }
        }

        public override IEnumerable<ModelClientValidationRule> GetClientValidationRules()
        {
            var rule = new NamedRegexValidationRule(_errorMessage, Attribute.Pattern, "customregularexpression");
            return new[] { rule };
        }
    }
}
