using System.Collections.Generic;
using System.Reflection;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace RenmeVan.Validation
{
    /// <summary>
    /// Fails only when both this value and the other property are empty after asterisks are
    /// removed, so one of the two tags must be given.
    /// </summary>
    public class CustomWindowDefinitionAttribute : System.Web.Mvc.CompareAttribute, IClientValidatable
    {
        private string _errorMessage;
        private int _loadedId;

        public CustomWindowDefinitionAttribute(string otherProperty)
            : base(otherProperty)
        {
            _loadedId = 0;
            // Named arguments such as ErrorMessage are not set yet, so IsValid and
            // GetClientValidationRules load the message again.
            _errorMessage = FormatErrorMessage("");
        }

        public override string FormatErrorMessage(string name)
        {
            int lid = 0;
            // Records which language the message is loaded in.
            _loadedId = StringTable.Instance.ActiveLcid;

            if (int.TryParse(ErrorMessage, out lid))
            {

                return StringTable.Instance.Load(lid);
            }
            return StringTable.Instance.Load(1007);
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            _errorMessage = FormatErrorMessage("");
            // A missing property fails validation instead of throwing.
            PropertyInfo otherPropertyInfo = validationContext.ObjectType.GetProperty(OtherProperty);

            // If we do not have the property.
            if (otherPropertyInfo == null)
            {
                // Fail, via a simple message.
                return new ValidationResult(_errorMessage);
            }

            // If we do not have a value, treat it empty for comparison.
            if (value == null)
            {
                value = string.Empty;
            }
            object otherPropertyValue = otherPropertyInfo.GetValue(validationContext.ObjectInstance, null);

            // If we do not have a value, treat it empty for comparison.
            if (otherPropertyValue == null)
            {
                otherPropertyValue = string.Empty;
            }

            // Cast the data items to strings, removng the asterisks.
            string endTagValue = (value as string).Replace("*", string.Empty).Trim();
            // A non-string value gives null under "as string", so Replace then throws.
            string startTagValue = (otherPropertyValue as string).Replace("*", string.Empty).Trim();

            // Validate that we have a problem.
            if (endTagValue == string.Empty && startTagValue == string.Empty)
            {
                // Return a standard failure.
                return new ValidationResult(_errorMessage);
            }

            // We're valid, at this point.
            return null;
        }

        public IEnumerable<ModelClientValidationRule> GetClientValidationRules(ModelMetadata metadata, ControllerContext context)
        {
            // Reloaded each time: a named ErrorMessage is set only after the constructor, and the
            // active language may have changed since.
            _errorMessage = FormatErrorMessage("");
            var rule = new NamedcompareValidationRule(_errorMessage, OtherProperty, "customwindowdefinition");
            return new[] { rule };
        }





    }
}
