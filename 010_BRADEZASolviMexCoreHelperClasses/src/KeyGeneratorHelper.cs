using System;
using System.Linq;
using System.Security.Cryptography;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The characters a generated key is made of.
    /// </summary>
    public enum Guidline
    {
        /// <summary>Letters, digits and the printable special characters.</summary>
        LowerUpperNumberAndSpecial,
        /// <summary>Letters and digits.</summary>
        LowerUppperAndNumber
    }

    /// <summary>
    /// Random keys and passwords.
    /// </summary>
    public static class KeyGeneratorHelper
    {
        private const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private const string special = "!#$%&()*+,-./:;<=>?@[]^_{|}~";

        /// <summary>
        /// A random key of <paramref name="length"/> characters of the guideline's set, without the characters of
        /// <paramref name="exclude"/>, with the characters of <paramref name="wildcards"/> added to the set.
        /// </summary>
        public static string GetUniqueKey(int length, Guidline guidline = default, string[] exclude = null, string[] wildcards = null)
        {
            string set = guidline == Guidline.LowerUppperAndNumber ? letters : letters + special;
            char[] excluded = string.Concat(exclude ?? Array.Empty<string>()).ToCharArray();
            char[] chars = (set + string.Concat(wildcards ?? Array.Empty<string>())).Distinct().Where(c => !excluded.Contains(c)).ToArray();
            return string.Create(length, chars, (key, pool) =>
            {
                for (int i = 0; i < key.Length; i++)
                {
                    key[i] = pool[RandomNumberGenerator.GetInt32(pool.Length)];
                }
            });
        }
    }
}
