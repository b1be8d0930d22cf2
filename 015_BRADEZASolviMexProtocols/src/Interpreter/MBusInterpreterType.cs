namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    ///     Schnittstellen Typ für den MBusInterpreter.
    /// </summary>
    public enum MBusInterpreterType
    {
        /// <summary>
        ///     BRADEZA M_Log-X Schnittstelle: jedem Telegramm gehen vier Bytes Zeitstempel voraus,
        ///     für Standard M-Bus Telegramme ist MBus zu wählen.
        /// </summary>
        /// <remarks>
        ///     Es wird eine primäre und sekundär Adressierung unterstützt.
        /// </remarks>
        MLogX,

        /// <summary>
        ///     Standard M-Bus Schnittstelle
        /// </summary>
        /// <remarks>
        ///     Es wird eine erweiterte sekundär Adressierung unterstützt.
        /// </remarks>
        MBus,

        /// <summary>
        ///     Funk M-Buss Schnittstelle
        /// </summary>
        WirelessMBuss
    }
}
