using System;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace Veltelio.Utils.CommonStd {
    [AttributeUsage(AttributeTargets.All)]
    public sealed class JsonContentAttribute : ValidationAttribute {
        /// <summary>
        /// A null value counts as valid; a non-string value is deserialized from null; only a thrown
        /// exception counts as invalid.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext) {
            if (value == null) {
                return ValidationResult.Success;
            }

            try {
                JsonConvert.DeserializeObject(value as string, DocumentType);
            } catch (Exception) {
                return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
            }

            // Null is the ValidationResult meaning success.
            return null;
        }

        public Type DocumentType { get; set; }
        public bool CreateDefault { get; set; }
    }
}
