using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Accepts a value whose text holds only the digits 0 to 9; an empty value is accepted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AcceptingOnlyDigitsAttribute : ValidationAttribute
    {
        public AcceptingOnlyDigitsAttribute()
        {
            ErrorMessage = "Es ist nur die Eingabe von Zahlen erlaubt!";
        }

        public override bool IsValid(object value)
        {
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)?.All(char.IsAsciiDigit) ?? true;
        }
    }
}
