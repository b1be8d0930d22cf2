/*
 * Error categories spaced by tens from 10 to 70, with German labels; each tens digit matches the
 * thousands digit of a LogBook block, e.g. ErrorFTP 30 and entries 3000 to 3008.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum ErrorCodes
    {
        [EnumMember(Value = "Zähler")]
        ErrorMeter = 10,

        [EnumMember(Value = "Modem")]
        ErrorGPRS = 20,

        [EnumMember(Value = "FTP")]
        ErrorFTP = 30,

        [EnumMember(Value = "Email")]
        ErrorEMail = 40,

        [EnumMember(Value = "Batterie/Akku")]
        ErrorBattery = 50,

        [EnumMember(Value = "Uhr")]
        ErrorClock = 60,

        [EnumMember(Value = "Gerät")]
        ErrorService = 70,
    }
}
