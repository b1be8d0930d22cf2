using System;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    public static class FlagsHelper
    {
        /// <summary>
        /// Whether every bit of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool IsSet<T>(T value, T flag) where T : struct, Enum
        {
            return value.HasFlag(flag);
        }
    }
}
