/*
 * Flag state of a telegram: low bits record processing steps, 0x08 to 0x100 each mark a failed
 * check; e.g. Valid | Syncronized is 0x05 and ChecksumError | LengthError is 0x50.
 */
using System;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Flags für den Zustand des Protokols.
    /// </summary>
    [Flags]
    public enum TelegramState
    {
        UnInterpreted = 0x00,
        Valid = 0x01,
        Normalized = 0x02,
        Syncronized = 0x04,

        StartError = 0x08,
        ChecksumError = 0x10,
        StopError = 0x20,
        LengthError = 0x40,
        DataError = 0x80,
        EncryptionError = 256,
        Acknowledge = 0x800
    }
}
