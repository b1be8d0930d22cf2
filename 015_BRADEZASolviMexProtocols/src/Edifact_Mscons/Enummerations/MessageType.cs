namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations
{
    /// <summary>
    /// Alle verfügbaren Telegrammtypen als Teil des Serviceschlüssels UNH
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// UNDEFINED is 0, the default of an unset field.
        /// </summary>
        UNDEFINED,

        /// <summary>
        /// Bestätigungsmeldung
        /// </summary>
        APERAK,

        DESADV,

        INVOIC,

        ORDERS,

        ORDRSP,

        PRICAT,

        /// <summary>
        /// Nachrichtentyp für M-Daten
        /// </summary>
        MSCONS
    }
}
