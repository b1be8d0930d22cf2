/*
 * Exposes the space character as a shared constant.
 */
using System;

namespace BRADEZA.SolviMex.Extensions
{
    public static class StringTools
    {
        #region Constants
        public const Char Whitespace = ' ';
        #endregion
    }
}
