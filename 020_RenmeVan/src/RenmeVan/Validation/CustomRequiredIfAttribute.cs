/*
 * Holds paired dependent property names and target values for a conditional required check.
 * IsValid ignores them and only delegates to RequiredAttribute; CustomRequiredIfValidator compares
 * the dependents before calling it.
 */
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;

namespace RenmeVan.Validation
{
    public class CustomRequiredIfAttribute : ValidationAttribute
    {
        public string[] DependentProperties { get; set; }

        public object[] TargetValues { get; set; }

        private readonly RequiredAttribute innerAttribute = new RequiredAttribute();

        public CustomRequiredIfAttribute(string dependentProperty, object targetValue)
        {
            this.DependentProperties = new[] { dependentProperty };
            this.TargetValues = new[] { targetValue };
        }

        /// <summary>
        /// The arrays are paired by index: the validator reads TargetValues[i] for each entry of
        /// DependentProperties.
        /// </summary>
        public CustomRequiredIfAttribute(string[] dependentProperties, object[] targetValues)
        {
            this.DependentProperties = dependentProperties;
            this.TargetValues = targetValues;
        }

        public override bool IsValid(object value)
        {
            return innerAttribute.IsValid(value);
        }
    }
}
