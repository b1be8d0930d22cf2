/*
 * Signs XML documents with an enveloped XML-DSig signature and checks such signatures, using the
 * .NET SignedXml classes. The signing key comes from a named CSP key container, from the
 * certificate's own private key, or from a key the caller passes. All three signing paths end in
 * the AsymmetricAlgorithm overload of SignXml, which adds one Signature element under the root.
 * Verification goes through GetSignedXml, which finds exactly one Signature element and loads it.
 * A document with no signature or with two or more makes verification throw rather than return
 * false.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace BRADEZA.SolviMex.Protocols.Identificator
{
    public static class Signinig
    {
        #region Private Fields
        /// <summary>
        /// Namespace of the XML-DSig elements; the certificate and signature searches match
        /// elements by this namespace, not by prefix.
        /// </summary>
        private const string NAMESPACE_URI = "http://www.w3.org/2000/09/xmldsig#";
        #endregion

        #region Public Methods

        /// <summary>
        /// Liefert die Public-Key für die Beglaubigung
        /// </summary>
        /// <param name="signedXml"></param>
        /// <returns></returns>
        public static X509Certificate2 GetCertificate(SignedXml signedXml)
        {
            if (signedXml == null) throw new ArgumentNullException("signedXml");

            // Reads only the KeyInfo that this SignedXml already holds, so an object with no
            // loaded signature finds nothing and returns null; the element text is the Base64 form
            // of the certificate.
            var certificates = signedXml.KeyInfo.GetXml().GetElementsByTagName("X509Certificate", NAMESPACE_URI);
            // Zero or several certificate elements both return null.
            if (certificates.Count == 1)
                return new X509Certificate2(Convert.FromBase64String(certificates[0].InnerText));

            return null;
        }

        /// <summary>
        /// Prüft die XmlDatei ob eine Signatur vorhanden ist.
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static bool HasSignatureElement(XmlDocument document)
        {
            // A document without a root element makes the private overload throw
            // ArgumentNullException, and two or more signatures make GetSignatureElement throw.
            return HasSignatureElement(document.DocumentElement);
        }

        /// <summary>
        /// Signiert das Dokument
        /// </summary>
        /// <param name="document"></param>
        /// <param name="certificate"></param>
        /// <param name="key"></param>
        public static void SignXml(XmlDocument document, X509Certificate2 certificate, string key)
        {
            if (document is null)
                throw new ArgumentNullException("document");
            if (certificate is null)
                throw new ArgumentNullException("certificate");
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException();

            // The string names a CSP key container; it is not key material.
            RSACryptoServiceProvider provider = GetProvider(key);
            SignXml(document, certificate, provider);
        }

        public static void SignXml(XmlDocument document, X509Certificate2 certificate)
        {
            // PrivateKey is null when the certificate has no private key, and the core overload
            // then throws ArgumentException("Key"), but only after the certificate has been
            // verified.
            SignXml(document, certificate, certificate.PrivateKey);
        }

        /// <summary>
        /// Signiert das Dokument
        /// </summary>
        /// <param name="document"></param>
        /// <param name="certificate"></param>
        /// <param name="key"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static void SignXml(XmlDocument document, X509Certificate2 certificate, AsymmetricAlgorithm key)
        {
            // Verify checks the certificate chain against the machine's trust settings, so an
            // untrusted certificate is refused before the other arguments are checked.
            if (certificate.Verify() == true)
            {
                if (document == null)
                    throw new ArgumentException("document");
                if (document.DocumentElement == null)
                    throw new Exception("Kein Stammelement gefunden.");
                if (key == null)
                    throw new ArgumentException("Key");

                SignedXml signedXml = new SignedXml(document)
                {
                    SigningKey = key
                };
                // An empty Uri references the whole document that contains the signature.
                Reference reference = new Reference()
                {
                    Uri = ""
                };
                // The enveloped transform leaves the Signature element out of the digest, so
                // appending the signature to the same document afterwards does not change what was
                // signed.
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);
                signedXml.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();
                // Embedding the certificate lets VerifySignedXml(document) and GetCertificate
                // recover it from the signed document alone.
                keyInfo.AddClause(new KeyInfoX509Data(certificate));

                signedXml.KeyInfo = keyInfo;
                // Must come after AddReference, because the computed signature covers SignedInfo
                // as it is configured at this point.
                signedXml.ComputeSignature();

                var signatureXml = signedXml.GetXml();

                // The Signature element is built outside this document, so it is imported before
                // being appended as the last child of the root.
                document.DocumentElement.AppendChild(document.ImportNode(signatureXml, true));
            }
            else
            {
                throw new ArgumentException("Das Zertifikat konnte nicht verifiziert werden.", "certificate");
            }
        }

        /// <summary>
        /// Prüft die Signatur durch einen Key aus der CSP-Datei
        /// </summary>
        /// <param name="document"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool VerifySignedXml(XmlDocument document, string key)
        {
            if (document is null)
                throw new ArgumentNullException("document");
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("The Certificate-Key can't be Null", "Key");

            RSACryptoServiceProvider provider = GetProvider(key);
            return VerifySignedXml(document, provider);
        }

        /// <summary>
        /// Prüft die XML-Datei auf Signatur
        /// </summary>
        /// <param name="document"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static bool VerifySignedXml(XmlDocument document, AsymmetricAlgorithm key)
        {
            if (document is null)
                throw new ArgumentNullException("document");
            if (key is null)
                throw new ArgumentNullException("Key");

            // Throws ArgumentException when no signature is present, so an unsigned document does
            // not return false here.
            SignedXml signedXml = GetSignedXml(document);

            // Only the signature value and digests are checked against this key; the embedded
            // certificate is not consulted.
            return signedXml.CheckSignature(key);
        }

        public static bool VerifySignedXml(XmlDocument document)
        {
            // A null document returns false here, unlike the other overloads; a document without a
            // signature still throws in GetSignedXml.
            if (document is null)
                return false;

            SignedXml signedXml = GetSignedXml(document);

            // Every embedded X509 certificate is tried in turn, and the first one that passes
            // returns true.
            foreach (KeyInfoClause clause in signedXml.KeyInfo)
            {
                if (clause is KeyInfoX509Data x509Data && x509Data.Certificates != null)
                {
                    foreach (X509Certificate certificate in x509Data.Certificates)
                    {
                        // Passing false for verifySignatureOnly makes CheckSignature also validate
                        // the certificate, so a correct signature from an untrusted certificate
                        // still fails.
                        if (signedXml.CheckSignature(new X509Certificate2(certificate), false))
                            return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// RSACryptoServiceProvider opens the container with this name, or creates it with a new
        /// key pair if none exists, so an unknown name gives a fresh key rather than an error.
        /// </summary>
        private static RSACryptoServiceProvider GetProvider(string key)
        {
            CspParameters param = new CspParameters()
            {
                KeyContainerName = key
            };
            return new RSACryptoServiceProvider(param);
        }

        private static XmlElement GetSignatureElement(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // The leading // searches the whole owner document, not only below element. The
            // unprefixed SignedInfo step matches only a SignedInfo child in no namespace, so
            // signatures in the XML-DSig namespace are found by the fallback below.
            var nodeList = element.SelectNodes("//*[local-name() = 'Signature' and SignedInfo]");

            if (nodeList == null || nodeList.Count == 0)
                nodeList = element.GetElementsByTagName("Signature", NAMESPACE_URI);

            if (nodeList.Count <= 0)
                return null;
            // Only one signature per document is supported; a second signature anywhere in the
            // document makes every caller fail here.
            if (nodeList.Count >= 2)
                throw new Exception("Mehr als eine Signatur gefunden.");

            return nodeList[0] as XmlElement;
        }

        private static SignedXml GetSignedXml(XmlDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            SignedXml signedXml = new SignedXml(document);
            var signatureElement = GetSignatureElement(document.DocumentElement);
            if (signatureElement == null)
                throw new ArgumentException("signatureElement", "Signatur fehlt.");

            // LoadXml fills SignedInfo and KeyInfo from the element, and CheckSignature and
            // GetCertificate later read them.
            signedXml.LoadXml(signatureElement);
            return signedXml;
        }

        private static bool HasSignatureElement(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return GetSignatureElement(element) != null;
        }
        #endregion
    }
}
