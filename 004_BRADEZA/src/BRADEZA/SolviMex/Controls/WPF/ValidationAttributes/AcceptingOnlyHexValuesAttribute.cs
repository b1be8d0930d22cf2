using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Accepts a text of hex digits only (0-9, A-F, a-f); an empty text is accepted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AcceptingOnlyHexValuesAttribute : ValidationAttribute
    {
        public AcceptingOnlyHexValuesAttribute()
        {
            ErrorMessage = "Es ist nur die Eingabe von Hexadezimalwerten erlaubt!";
        }

        public override bool IsValid(object value)
        {
            return Convert.ToString(value)?.All(char.IsAsciiHexDigit) ?? true;
        }
    }
}
