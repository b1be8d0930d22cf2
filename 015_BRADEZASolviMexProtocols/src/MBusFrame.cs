using System;

namespace BRADEZA.SolviMex.Protocols
{

    /// <summary>
    /// Alle verfügbaren Frames im MBus.
    /// Unbekannt wird nur benutzt, wenn etwas nicht Interpreteirt werden
    /// konnte.
    /// </summary>
    public enum MBusFrame
    {
        /// <summary>
        /// Der Einzelzeichenframe startet mit 0xE5
        /// </summary>
        Single,

        /// <summary>
        /// Der kurze Frame startet mit 0x10 und hat ein 
        /// Checksum-Byte und ein Stop-Byte
        /// </summary>
        Short,

        /// <summary>
        /// Der Kontrollframe hatt zwei Längenbytes
        /// </summary>
        Control,

        /// <summary>
        /// Der lange Frame startet mit 0x68 und hat mindestens
        /// einmal die Längeninformation
        /// </summary>
        Long,

        /// <summary>
        /// kann nur benutzt werden, wenn etwas nicht funktioniert!
        /// </summary>
        Unknown
    }

    #region -- Fixed MBus-Bytes --
    /// <summary>
    /// Values are the literal frame bytes, so casting a received byte to this enum matches it
    /// directly.
    /// </summary>
    public enum FixedBytes
    {
        None = 0x0,

        /// <summary>
        /// Einzelzeichenframe
        /// </summary>
        Acknowledge = 0xE5,

        /// <summary>
        /// Langer Frame
        /// </summary>
        Start = 0x68,

        /// <summary>
        /// Langer Frame
        /// </summary>
        Stop = 0x16,

        /// <summary>
        /// Kurzer Framr
        /// </summary>
        StartShort = 0x10,

        /// <summary>
        /// Kept at 0x03, the length byte of the control frame.
        /// </summary>
        ControlLength = 0x03,
    }

    #endregion -- Fixed MBus-Bytes -- 
}
