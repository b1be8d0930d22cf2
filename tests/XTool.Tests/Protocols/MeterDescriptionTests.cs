/*
 * Checks a meter descriptor end to end: a telegram parsed from a hex string is added to it with a
 * name and a hash, and its time base is set. The descriptor is serialized and checked against the
 * schema, saved signed with a self-signed certificate whose path and PIN are placed in the
 * protocol settings, and read back. The certificate is trusted only for the run. Cleanup removes
 * the certificate and the folder and reloads the settings. Editing the signed file afterwards must
 * make reading it return null.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.Objects;
using BRADEZA.SolviMex.Protocols.Properties;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace XTool.Tests.Protocols
{
    /// <summary>
    /// Meter descriptions as the definator writes them: validated against the schema, saved signed
    /// under the certificate of the settings and read back only while unchanged.
    /// </summary>
    public class MeterDescriptionTests
    {
        /// <summary>
        /// Raw telegram as space-separated hex, turned into bytes by ToByteArray before
        /// interpretation.
        /// </summary>
        private const string W1 = "68 2A 2A 68 08 01 72 78 56 34 12 43 04 01 07 2A 00 00 00 0C 13 45 23 01 00 4C 13 00 10 01 00 42 6C 01 31 04 6D 1E 0A 0F 35 02 FD 17 00 00 D3 16";

        [Fact]
        public void DescriptionIsValidatedSavedSignedAndReadBackUnchangedOnly()
        {
            byte[] data = W1.ToByteArray();
            // The factory picks the interpreter from the bytes themselves, and the cast throws if
            // the result is not an M-Bus telegram object.
            var telegram = (MBusTelegramObject)new ProtocolInterpreterFactory().GetInterpreter(data).InterpreteData(data, false, false);
            var descriptor = new MBusMeterDescriptor { ProductFamily = "Wasser" };
            descriptor.Names.Add("W1");
            descriptor.Hashes.Add(telegram.TelegramHash);
            // Central European standard time is stored under its own German name.
            telegram.TimeBase = TimeBase.MEZ;
            descriptor.Telegrams.Add(telegram);

            string folder = Directory.CreateTempSubdirectory().FullName;
            // The key and certificate exist only for this test and are valid from one day ago to
            // one day ahead.
            using (var rsa = RSA.Create(2048))
            using (var certificate = new CertificateRequest("CN=XTool test signer", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
            using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            using (var serializer = new DynamicXmlSerializer<MBusMeterDescriptor>())
            {
                string pfx = Path.Combine(folder, "signer.pfx");
                // The PFX is protected with the same PIN that is stored in the settings just
                // below.
                File.WriteAllBytes(pfx, certificate.Export(X509ContentType.Pfx, "1234"));
                ProtocolSettings.Default.SigningCertificatePath = pfx;
                ProtocolSettings.Default.SigningCertificatePin = "1234";
                root.Open(OpenFlags.ReadWrite);
                // Adds a copy of the self-signed certificate to the current user's root store, and
                // finally removes it again.
                root.Add(X509CertificateLoader.LoadCertificate(certificate.RawData));
                try
                {
                    serializer.Serialize(descriptor);
                    string xml = serializer.ToString();
                    Assert.True(serializer.Validate(xml));
                    // A non-numeric Version must fail validation, so Validate checks value types
                    // against the schema and not just whether the XML is well formed.
                    Assert.False(serializer.Validate(xml.Replace("<Version>1</Version>", "<Version>eins</Version>")));

                    string file = Path.Combine(folder, descriptor.FileName);
                    serializer.SaveSigned(file, xml);
                    var read = serializer.DeserializeSigned(file);
                    Assert.Equal("W1", Assert.Single(read.Names));
                    Assert.Equal(telegram.TelegramHash, Assert.Single(read.Telegrams).TelegramHash);
                    Assert.Contains("<TimeBase>Mitteleuropäische Zeit</TimeBase>", xml);
                    Assert.Equal(TimeBase.MEZ, read.Telegrams[0].TimeBase);
                    Assert.Equal(5, read.Telegrams[0].DataObjects.Count);

                    // Changing one value after signing must make DeserializeSigned return null
                    // rather than the altered descriptor.
                    File.WriteAllText(file, File.ReadAllText(file).Replace(">Wasser<", ">Gas<"));
                    Assert.Null(serializer.DeserializeSigned(file));
                }
                finally
                {
                    root.Remove(certificate);
                    // Reload discards the signing path and PIN set above and restores the stored
                    // settings.
                    ProtocolSettings.Default.Reload();
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
