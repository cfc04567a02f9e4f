using System.Web.Mvc;

namespace RenmeVan.Validation
{
    /// <summary>
    /// Named Validation Rule for sending names of validation instance to client
    /// </summary>
    public class NamedValidationRule : ModelClientValidationRule
    {
        public NamedValidationRule(string errorMessage, string validationType)
        {
            this.ErrorMessage = errorMessage;
            this.ValidationType = validationType;
        }
    }

    /// <summary>
    /// Named Validation Rule for sending names of validation instance to client
    /// </summary>
    public class NamedRegexValidationRule : ModelClientValidationRule
    {
        public NamedRegexValidationRule(string errorMessage, string pattern, string validationType)
        {
            this.ErrorMessage = errorMessage;
            this.ValidationType = validationType;
            // The keys in ValidationParameters become data-val attributes that client scripts read
            // by name.
            this.ValidationParameters.Add("pattern", pattern);
        }
    }

    /// <summary>
    /// Named Validation Rule for sending names of validation instance to client
    /// </summary>
    public class NamedRangeValidationRule : ModelClientValidationRule
    {
        public NamedRangeValidationRule(string errorMessage, string min, string max, string validationType)
        {
            this.ErrorMessage = errorMessage;
            this.ValidationType = validationType;
            this.ValidationParameters.Add("min", min);
            this.ValidationParameters.Add("max", max);
        }
    }

    /// <summary>
    /// Named Validation Rule for sending legnth validtior to client
    /// </summary>
    public class NamedStringLengthValidationRule : ModelClientValidationRule
    {
        /// <summary>
        /// Limits and messages travel as parameters, so the top-level message stays empty; a limit
        /// of 0 means no limit on that side.
        /// </summary>
        public NamedStringLengthValidationRule(string MaximumLength, string MaximumLengthErrorMessage, string MinimumLength, string MinimumLengthErrorMessage, string validationType)
        {
            this.ErrorMessage = "";
            this.ValidationType = validationType;
            this.ValidationParameters.Add("maxlength", MaximumLength);
            this.ValidationParameters.Add("maxlengthmessage", MaximumLengthErrorMessage);

            this.ValidationParameters.Add("minlength", MinimumLength);
            this.ValidationParameters.Add("minlengthmessage", MinimumLengthErrorMessage);
        }


    }

    /// <summary>
    /// Named Validation Rule for sending names of comparison instance to client
    /// </summary>
    public class NamedcompareValidationRule : ModelClientValidationRule
    {
        public NamedcompareValidationRule(string errorMessage, string compareTo, string validationType)
        {
            this.ErrorMessage = errorMessage;
            this.ValidationType = validationType;
            // Names the other property the client compares against.
            this.ValidationParameters.Add("compareto", compareTo);
        }
    }
}
