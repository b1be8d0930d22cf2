/*
 * Validates a text of addresses joined by a separator: each piece is trimmed and checked by the
 * rule that the chosen NetworkValidator selects, and every piece must pass.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Controls.WPF.ValidationAttributes
{
    /// <summary>
    /// Accepts a text of one or more network addresses of a kind, divided by the separator
    /// ("8.8.8.8,8.8.4.4"); an empty text is accepted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NetworkAdressAttribute : ValidationAttribute
    {
        private readonly NetworkValidator validator;
        private readonly char separator;

        public NetworkAdressAttribute(NetworkValidator validator, char separator)
        {
            this.validator = validator;
            this.separator = separator;
            ErrorMessage = "Die Eingabe ist keine gültige Netzwerkadresse!";
        }

        public override bool IsValid(object value)
        {
            string text = Convert.ToString(value);
            return string.IsNullOrEmpty(text) || text.Split(separator).All(a => IsAddress(a.Trim()));
        }

        private bool IsAddress(string address)
        {
            switch (validator)
            {
                case NetworkValidator.NET225:
                    return IsIPv4(address, 225);
                case NetworkValidator.MacAdress:
                    return Regex.IsMatch(address, "^[0-9A-Fa-f]{2}([:-][0-9A-Fa-f]{2}){5}$");
                case NetworkValidator.Internet:
                    return address.All(c => char.IsAsciiDigit(c) || c == '.') ? IsIPv4(address, 255) : Uri.CheckHostName(address) == UriHostNameType.Dns;
                default:
                    // IpAdress and DefaultNetworkAdress land here, allowing 0 to 255 in the first
                    // number.
                    return IsIPv4(address, 255);
            }
        }

        private static bool IsIPv4(string address, int firstMax)
        {
            string[] parts = address.Split('.');
            return parts.Length == 4
                && parts.All(p => p.Length is > 0 and <= 3 && p.All(char.IsAsciiDigit) && int.Parse(p) <= 255)
                && int.Parse(parts[0]) <= firstMax;
        }
    }
}
