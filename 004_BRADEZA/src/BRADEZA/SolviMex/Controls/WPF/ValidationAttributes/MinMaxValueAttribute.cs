using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Accepts a whole number from the minimum to the maximum, both included; an empty value is accepted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MinMaxValueAttribute : ValidationAttribute
    {
        private readonly int max;
        private readonly int min;

        public MinMaxValueAttribute(int max, int min)
        {
            this.max = max;
            this.min = min;
            ErrorMessage = $"Der Wert muss zwischen {min} und {max} liegen!";
        }

        public override bool IsValid(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(text) || (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number) && number >= min && number <= max);
        }
    }
}
