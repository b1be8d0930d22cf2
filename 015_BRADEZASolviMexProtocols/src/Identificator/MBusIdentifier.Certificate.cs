using System.IO;
using System.Security.Cryptography.X509Certificates;
using BRADEZA.SolviMex.Protocols.Properties;

namespace BRADEZA.SolviMex.Protocols.Identificator
{
    public partial class MBusIdentifier
    {
        /// <summary>
        /// The certificate that signs meter descriptions, with its private key, and its PIN: the PFX file
        /// and PIN of the settings (<see cref="ProtocolSettings"/>). False, and no certificate, while the
        /// file is not set or not there.
        /// </summary>
        public bool GetCertificat(out X509Certificate2 certificate, out string pin)
        {
            string path = ProtocolSettings.Default.SigningCertificatePath;
            pin = ProtocolSettings.Default.SigningCertificatePin;
            certificate = string.IsNullOrEmpty(path) || !File.Exists(path) ? null : X509CertificateLoader.LoadPkcs12FromFile(path, pin);
            return certificate != null;
        }
    }
}
