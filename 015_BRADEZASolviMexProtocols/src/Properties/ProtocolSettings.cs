using System.Configuration;

namespace BRADEZA.SolviMex.Protocols.Properties
{
    /// <summary>
    /// The user's settings of the protocol library: the certificate (PFX file and its PIN) that signs
    /// the meter descriptions.
    /// </summary>
    public sealed class ProtocolSettings : ApplicationSettingsBase
    {
        private static readonly ProtocolSettings defaultInstance = (ProtocolSettings)Synchronized(new ProtocolSettings());

        public static ProtocolSettings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SigningCertificatePath
        {
            get { return (string)this["SigningCertificatePath"]; }
            set { this["SigningCertificatePath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SigningCertificatePin
        {
            get { return (string)this["SigningCertificatePin"]; }
            set { this["SigningCertificatePin"] = value; }
        }
    }
}
