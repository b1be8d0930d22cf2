/*
 * Validation attribute that rejects a property whose value, turned into text, is missing or blank.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Refuses an empty value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EmptyValidationAttribute : ValidationAttribute
    {
        public EmptyValidationAttribute()
        {
            ErrorMessage = "Das Feld darf nicht leer sein!";
        }

        public override bool IsValid(object value)
        {
            // Convert.ToString gives an empty text for null, so null, "" and "   " all fail.
            return !string.IsNullOrWhiteSpace(Convert.ToString(value));
        }
    }
}
