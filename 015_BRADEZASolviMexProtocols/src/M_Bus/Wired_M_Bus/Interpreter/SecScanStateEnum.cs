namespace BRADEZA.SolviMex.Protocols.M_Bus.Wired_M_Bus.Interpreter
{
    /// <summary>
    /// SekScanState zur Steuerung der endlichen Zustandsautomatek.
    /// </summary>
    internal enum SecScanStateEnum
    {
        /// <summary>
        /// Nach Zustand verlangen, der die Anwesenheit eines Slaves bestätigt.
        /// Reagiert ein Slave, wird die aktuelle Sekundär-Adresse eingetragen.
        /// Reagieren bereits gefundene Slaves, wird in jeder Position, die ein Bit in der Abweichung erfordert der nächste Wert eingetragen.
        /// </summary>
        MASK_ADDRESS_DIGITS = 0,

        /// <summary>
        /// Auswahl des Slaves durch Versand der Sekundär-Adresse
        /// </summary>
        SELECT_SLAVE,

        /// <summary>
        /// Versende SND_REQ_UD2 zur Feststellung von Abweichungen
        /// </summary>
        SND_REQ_UD2,

        /// <summary>
        /// This is implicitly 3. It and the values after it shift if a member is inserted above.
        /// </summary>
        INC_CURRENT_POS,
        /// <summary>
        /// This is 4, following INC_CURRENT_POS.
        /// </summary>
        INC_CURRENT_VALUE,
        /// <summary>
        /// COMPLETE is declared last and gets 5.
        /// </summary>
        COMPLETE
    }
}
