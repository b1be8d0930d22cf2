using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Accepts a text of letters only; an empty text is accepted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AcceptingOnlyLettersAttribute : ValidationAttribute
    {
        public AcceptingOnlyLettersAttribute()
        {
            ErrorMessage = "Es ist nur die Eingabe von Buchstaben erlaubt!";
        }

        public override bool IsValid(object value)
        {
            return Convert.ToString(value)?.All(char.IsLetter) ?? true;
        }
    }
}
