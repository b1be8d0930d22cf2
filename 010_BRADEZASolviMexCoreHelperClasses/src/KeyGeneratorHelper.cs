using System.Linq;
using System.Security.Cryptography;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The characters a key is made of.
    /// </summary>
    public enum Guidline
    {
        /// <summary>
        /// Letters, digits and punctuation.
        /// </summary>
        AllCharacters,

        LowerUppperAndNumber
    }

    /// <summary>
    /// Makes random keys and passwords.
    /// </summary>
    public static class KeyGeneratorHelper
    {
        private const string LettersAndDigits = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private const string Punctuation = "!#%&()*+,-./:;<=>?[]_{}~";

        /// <summary>
        /// A key of <paramref name="length"/> characters of the guideline, drawn by a
        /// cryptographic random generator, without the characters of <paramref name="excludes"/>
        /// and with those of <paramref name="wildcards"/>.
        /// </summary>
        public static string GetUniqueKey(int length, Guidline guidline = default, string[] excludes = null, string[] wildcards = null)
        {
            string characters = guidline == Guidline.LowerUppperAndNumber ? LettersAndDigits : LettersAndDigits + Punctuation;
            characters += string.Concat(wildcards ?? new string[0]);
            char[] allowed = characters.Except(string.Concat(excludes ?? new string[0])).ToArray();
            return new string(Enumerable.Range(0, length).Select(x => allowed[RandomNumberGenerator.GetInt32(allowed.Length)]).ToArray());
        }
    }
}
