/*
 * Validation rule that a string, int or uint prints to between MinLen and MaxLen characters, both
 * limits included; null and values of any other type always pass.
 */
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class StringLengthAttribute : ValidationAttribute
    {
        public StringLengthAttribute(int min, int max) : base(3)
        {
            MinLen = min;
            MaxLen = max;
        }

        public int MaxLen { get; private set; }
        public int MinLen { get; private set; }

        internal override bool IsValid(object value)
        {
            if (value == null)
            {
                return true;
            }

            if(value is string || value is int || value is uint)
            {
                // For example, StringLength(1, 14) accepts "ABC" (3 characters) but rejects a
                // 15-character text; for an int the minus sign counts, so -5 is 2 characters.
                return value.ToString().Length >= MinLen && value.ToString().Length <= MaxLen ? true : false;
            }
            return value != null;
        }
    }
}
