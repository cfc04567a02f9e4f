/*
 * Server and client validation for CustomRequiredIfAttribute. The constructor resolves one
 * message, from the numeric ErrorMessage id or id 1000. Validate reads each dependent property
 * from the container by reflection and compares it with the target at the same index. It runs the
 * required check on the model only when every pair matches. The client gets a plain
 * "customrequired" rule without the dependency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace RenmeVan.Validation
{
    public class CustomRequiredIfValidator : DataAnnotationsModelValidator<CustomRequiredIfAttribute>
    {
        private readonly string _errorMessage;

        public CustomRequiredIfValidator(ModelMetadata metadata, ControllerContext context, CustomRequiredIfAttribute attribute)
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

        /// <summary>
        /// An iterator: the body runs only when the results are enumerated, and each enumeration
        /// repeats the reflection reads.
        /// </summary>
        public override IEnumerable<ModelValidationResult> Validate(object container)
        {
            // Each name is looked up on the model's container type; a name with no matching public
            // property gives null here.
            var dependents = Array.ConvertAll(this.Attribute.DependentProperties, this.dependentProperty);
            if (dependents != null)
            {
                var fields = Array.ConvertAll(dependents, field => field.GetValue(container, null));

                bool shouldValidate = true;

                // With no dependents and no targets the loop is skipped and shouldValidate stays
                // true, so the field is simply required.
                if (fields.Length > 0 || this.Attribute.TargetValues.Length > 0)
                {
                    for (var i = 0; i < fields.Length; i++)
                    {
                        var value = fields[i];
                        var targetValue = this.Attribute.TargetValues[i];

                        // Both null counts as a match, e.g. an unset property against a null
                        // target.
                        if (value == null && targetValue == null)
                        {
                            continue;
                        }

                        // Exactly one null is a mismatch and turns validation off.
                        if (value == null || targetValue == null)
                        {
                            shouldValidate = false;
                            break;
                        }

                        //If haveTargetValue is an enumerable, must match one item to continue validation (IN rather than AND)
                        // Use case: format="checkbox,radio,select" (shown only if one is selected)
                        if (targetValue is System.Collections.IEnumerable && !(targetValue is string)) {
                            // A string is also IEnumerable, but a string target is compared
                            // as a whole in the branch below.
                            if (!(targetValue as System.Collections.IEnumerable).Cast<object>().Any(targetItem => object.Equals(targetItem, value))) {
                                shouldValidate = false;
                                break;
                            }
                        }
                        else {
                            // Uses the target's Equals, so types must agree: a boxed int 1 does
                            // not equal a long 1, while true equals true.
                            if (!targetValue.Equals(value)) {
                                shouldValidate = false;
                                break;
                            }
                        }
                    }
                }

                if (shouldValidate)
                {
                    // RequiredAttribute fails on null and, by default, on empty or whitespace-only
                    // strings; a failure yields one result with the resolved message.
                    var value = this.Attribute.IsValid(this.Metadata.Model);
                    if (!value)
                    {
                        yield return new ModelValidationResult { Message = _errorMessage };
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a public instance property by exact, case-sensitive name.
        /// </summary>
        private System.Reflection.PropertyInfo dependentProperty(string prop)
        {
            return this.Metadata.ContainerType.GetProperty(prop);
        }
    }
}
