/*
 * Direction choices for trimming string ends and for padding placement.
 */
using System;

namespace BRADEZA.SolviMex.Extensions
{
    [Flags]
    public enum TrimDirection
    {
        None = 0,
        Front = 1,
        Back = 2,
        /// <summary>
        /// Equals Front | Back, so flag tests match both.
        /// </summary>
        Both = 3
    }

    public enum PaddingDirections
    {
        Before,
        After
    }
}
