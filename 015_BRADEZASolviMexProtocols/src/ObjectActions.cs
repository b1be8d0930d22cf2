/*
 * Outcome codes for a parsed data record: Write (0) means the new data replaces the old, while 1
 * to 7 each name a record part that is not implemented, with German text in Description.
 */
using System.ComponentModel;
using System.Resources;

namespace BRADEZA.SolviMex.Protocols
{
    /// <summary>
    /// Was soll mit den Informatikonen gemacht werden?
    /// </summary>
    public enum ObjectActions
    {
        /// <summary>
        /// Ersetzung der alten Daten mit neuen Daten.
        /// </summary>
        [Description("Ersetzung der alten Daten mit neuen Daten.")]
        Write = 0,

        /// <summary>
        /// These are plain values, not flags, so one field holds exactly one outcome.
        /// </summary>
        [Description("Zu viele Dif-Erweiterungen implementiert.")]
        TooManyDifE = 1,

        [Description("Die Storagenummer ist nicht implementiert.")]
        NotStorageNumber = 2,

        [Description("Die Unitnummer ist nicht implementiert.")]
        NotUnitNumber = 3,

        [Description("Die Tarifnummer ist nicht implementiert.")]
        NotTarifNumber = 4,

        [Description("Die Funktion ist nicht implementiert.")]
        NotFunction = 5,

        [Description("Die Daten-Klasse ist nicht implementiert.")]
        NotDataClass = 6,

        [Description("Die Datengröße ist nicht implementiert.")]
        NotDataSize = 7,
    }
}
