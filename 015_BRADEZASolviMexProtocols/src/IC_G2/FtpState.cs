/*
 * Steps and outcomes of an FTP upload, with German EnumMember text and explicit, contiguous values
 * 0 to 9.
 */
using System.Runtime.Serialization;

namespace BRADEZA.SolviMex.Protocols.IC_G2
{
    public enum FtpState
    {
        /// <summary>
        /// Success is 0, which is also the default of an unset FtpState field. The failure members
        /// 2, 4, 5, 6 and 8 reappear in LogBook at 3000 plus the value, e.g. PasswordWrong 6 as
        /// FtpInvalidPassword 3006, and success appears there as 3000.
        /// </summary>
        [EnumMember(Value = "Upload auf FTP-Server erfolgreich")]
        FTPUploadSuccess = 0,

        [EnumMember(Value = "Verbindung wird initialisiert.")]
        InitConnectionToFtp = 1,

        [EnumMember(Value = "Es ist ein Fehler bei der Initialisierung des Verbindungsaufbaus aufgetreten.")]
        InitConnectionToFtpFail = 2,

        [EnumMember(Value = "Verbindung zum FTP-Server wird aufgebaut")]
        ConnectToFtp = 3,

        [EnumMember(Value = "FTP-Server konnte nicht erreicht werden")]
        FtpNotReached = 4,

        [EnumMember(Value = "Der angegebene Benutzer ist unbekannt.")]
        UnknownUser = 5,

        [EnumMember(Value = "Das angegebene Passwort zu diesem Benutzer ist falsch.")]
        PasswordWrong = 6,

        [EnumMember(Value = "Die Verbindung zum FTP-Server wurde erfolgreich hergestellt.")]
        LoginOnServerSuccessfull = 7,

        [EnumMember(Value = "Es ist ein Datenfehler aufgetreten.")]
        DataError = 8,

        [EnumMember(Value = "Die Daten wurden erfolgreich übermittelt.")]
        SendingDataSuccessfully = 9,
    }
}
