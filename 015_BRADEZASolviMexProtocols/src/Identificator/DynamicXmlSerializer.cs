/*
 * Turns XML into objects of type T and back with XmlSerializer. A second path loads the XML into
 * an XmlDocument, checks its signature through Signinig.VerifySignedXml and deserializes only when
 * that check passes. Serialize stores its output in the private xml field, which Save and ToString
 * then read, so Serialize must run first or they see an empty string. Validate checks text against
 * an XSD held as an embedded assembly resource, and ValidationCallBack clears the shared isValid
 * flag. The signed loaders turn every exception into default(T), while the plain loaders let
 * errors propagate.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace BRADEZA.SolviMex.Protocols.Identificator
{
    /// <summary>
    /// Generischer XML-Serializer.
    /// </summary>
    /// <typeparam name="T">Typ der XJK-Datei.</typeparam>
    public class DynamicXmlSerializer<T> : ISerializer<T>, IDisposable
    {
        #region private fields

        /// <summary>
        /// This flag is flipped once by Dispose(bool) and exposed through Disposed; no other member
        /// depends on it.
        /// </summary>
        private bool disposed = false;

        #endregion private fields

        #region public functions

        #region Interface implementation

        /// <summary>
        /// Creates an Object from a XML file with signature inside
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public T CreateObjectFromSerializer(string xml)
        {
            // The argument is passed unchanged to DeserializeSigned(string), which reads it as a
            // file path, so a missing file or a failed check yields default(T).
            T res = DeserializeSigned(xml);
            return res;
        }

        /// <summary>
        /// Deserializes a XML file.
        /// </summary>
        /// <param name="path">Der Pfad.</param>
        /// <returns>Deserialisierte Datei</returns>
        public T Deserialize(string path)
        {
            T returnvalue = default(T);
            TextReader reader = null;
            try
            {
                // A missing file is not an error here: the method returns default(T), which is
                // null for reference types, without using the serializer.
                if (File.Exists(path))
                {
                    reader = new StreamReader(path);
                    returnvalue = (T)XmlSerializer.FromTypes(new[] { typeof(T) })[0].Deserialize(reader);
                }
                return returnvalue;
            }
            catch (InvalidOperationException ex)
            {
                throw ex;
            }
            finally
            {
                // The reader is opened outside any using block, so it is closed here even when
                // Deserialize throws.
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Builds T from XML that is already in memory; both DeserializeSigned overloads call it
        /// once the signature check passes.
        /// </summary>
        public T Deserialize(byte[] data)
        {
            try
            {
                // FromTypes returns one serializer for each type passed in, so index 0 is the
                // serializer for T.
                XmlSerializer xmlSerializer = XmlSerializer.FromTypes(new[] { typeof(T) })[0];
                MemoryStream memoryStream = new MemoryStream(data);
                return (T)xmlSerializer.Deserialize(memoryStream);
            }
            catch (InvalidOperationException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deserializes a XML file that has signed elements.
        /// </summary>
        /// <param name="path">Der Pfad.</param>
        /// <returns>Deserialisierte Datei</returns>
        public T DeserializeSigned(string path)
        {
            // The file is read once into memory. The bytes are first loaded into an XmlDocument for
            // signature checking, and only after that passes does Deserialize build T from them.
            T returnvalue = default(T);
            // When the file is absent, every step is skipped and default(T) is returned, the same
            // result as a failed check.
            if (File.Exists(path))
            {
                XmlDocument xmldoc = new XmlDocument();
                try
                {
                    byte[] data = File.ReadAllBytes(path);
                    using (MemoryStream memoryStream = new MemoryStream(data))
                    {
                        xmldoc.Load(memoryStream);
                    }

                    // Only a true result lets T be built; on false the caller gets default(T),
                    // which looks the same as a missing file or a parse error.
                    if (Signinig.VerifySignedXml(xmldoc))
                    {
                        returnvalue = Deserialize(data);
                    }
                    else
                    {
                        return default(T);
                    }
                }
                catch (System.Exception)
                {
                    // Any failure is reported here as default(T), including malformed XML in Load,
                    // an exception from Signinig and a serializer error.
                    return default(T);
                }
                finally
                {
                    xmldoc = null;
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Deserializes a XML file that has signed elements.
        /// </summary>
        /// <param name="data">Die Daten.</param>
        /// <returns>Deserialisierte Datei</returns>
        public T DeserializeSigned(byte[] data)
        {
            T returnvalue = default(T);
            XmlDocument xmldoc = new XmlDocument();
            // Load consumes this stream, but Deserialize(byte[]) wraps data in a new MemoryStream,
            // so the position of this stream does not matter.
            MemoryStream memoryStream = new MemoryStream(data);
            try
            {
                xmldoc.Load(memoryStream);

                if (Signinig.VerifySignedXml(xmldoc))
                {
                    returnvalue = Deserialize(data);
                }
                else
                {
                    return default(T);
                }
            }
            catch (System.Exception)
            {
                return default(T);
            }
            finally
            {
                xmldoc = null;
                // This runs on both the success path and the exception path, after the return
                // value has been chosen.
                memoryStream.Close();
            }
            return returnvalue;
        }

        public T DeserializeXmlString(string xmlString)
        {
            T returnvalue = default(T);
            // A null or empty string returns default(T) instead of throwing; any other text that
            // is not valid XML for T throws from Deserialize.
            if (!string.IsNullOrEmpty(xmlString))
            {
                XmlSerializer xmlSerializer = XmlSerializer.FromTypes(new[] { typeof(T) })[0];
                using (StringReader stringReader = new StringReader(xmlString))
                {
                    returnvalue = (T)xmlSerializer.Deserialize(stringReader);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Saves the inner content
        /// </summary>
        /// <param name="path">Der Pfad.</param>
        public void Save(string path)
        {
            // Writes the output of the last Serialize call; StreamWriter creates the file at path
            // or overwrites it.
            using (TextWriter textWriter = new StreamWriter(path))
            {
                textWriter.Write(xml);
            }
        }


        /// <summary>
        /// Saves the inner content, signes it and
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xmlText"></param>
        public void SaveSigned(string path, string xmlText, string certificate, string privateKey)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                // LoadXml throws XmlException on malformed text before any signing happens.
                doc.LoadXml(xmlText);

                // Sign the XML that was just loaded.
                Signinig.SignXml(doc, new X509Certificate2(certificate, privateKey));
                
                // The file is written only after signing returns, so a failure in loading, in
                // building the certificate from the file and password, or in signing leaves path
                // untouched.
                doc.Save(path);
            }
            finally
            {
                doc = null;
            }
        }

        /// <summary>
        /// Saves the inner content, signes it and
        /// </summary>
        /// <param name="xmlText"></param>
        public void SaveSigned(string path, string xmlText)
        {
            XmlDocument doc = new XmlDocument();
            string pin = string.Empty;
            X509Certificate2 signing_cert = null;

      
            // The identifier is disposed as soon as it has handed out the certificate through the
            // out parameter; only that certificate is used afterwards.
            using(MBusIdentifier mbId = new MBusIdentifier())
            {
                mbId.GetCertificat(out signing_cert, out pin);
            }


            try
            {
                doc.LoadXml(xmlText);

                // Sign the XML that was just loaded.
                Signinig.SignXml(doc, new X509Certificate2(signing_cert));

                doc.Save(path);
            }
            finally
            {
                doc = null;
            }
        }

        /// <summary>
        /// Serialisiert die Datei.
        /// </summary>
        /// <param name="type">Der Typ.</param>
        public void Serialize(T type)
        {

            try
            {
                XmlSerializer ser = XmlSerializer.FromTypes(new[] { typeof(T) })[0];
                //necessary that default namespaces will not be inserted during serialization
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "mbus:basicmbus-schema");

                // The using statement automatically flushes AND CLOSES the stream.
                using (StringWriter textWriter = new Utf8StringWriter())
                {
                    ser.Serialize(textWriter, type, ns);
                    xml = textWriter.ToString();
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports its errors as InvalidOperationException, usually with the
                // real cause in InnerException; a bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns the text of the last Serialize call, or an empty string if Serialize has not run
        /// yet.
        /// </summary>
        public override string ToString()
        {
            return xml;
        }

        /// <summary>
        /// Validates the string data with the .XSD
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Validate(string data)
        {
            // When the public xsd field is unset, it is filled with the name of the embedded
            // schema and keeps that value for later calls.
            if (string.IsNullOrEmpty(xsd))
            {
                xsd = "BRADEZA.SolviMex.Protocols.M_Bus.Wired_M_Bus.Objects.schema0.xsd";
            }

            using (Stream schemaFile = Assembly.GetExecutingAssembly().GetManifestResourceStream(xsd))
            {
                // If no resource has that name, GetManifestResourceStream returns null and no
                // validation runs; the method then returns whatever isValid already holds, which
                // is true on a new instance.
                if (schemaFile != null)
                {
                    XmlReader myschema = XmlReader.Create(schemaFile);
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.ValidationType = ValidationType.Schema;
                    settings.Schemas.Add(null, myschema);
                    settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
                    settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
                    // With ReportValidationWarnings set, warnings also reach the callback, where
                    // they count as failures just as errors do.
                    settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

                    settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
                    var stringReader = new StringReader(data);

                    // The flag is reset before reading so that a failure from an earlier call does
                    // not carry over; the callback can only set it to false.
                    isValid = true;

                    // Reading every node to the end is what drives validation; schema errors
                    // arrive through the attached handler instead of being thrown, but XML that is
                    // not well formed still throws XmlException.
                    using (XmlReader reader = XmlReader.Create(stringReader, settings))
                    {
                        while (reader.Read()) ;
                    }

                    settings = null;
                }
                return isValid;
            }
        }

        #endregion Interface implementation

        private void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            // Both Error and Warning mark the data invalid.
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    isValid = false;
                    break;

                case XmlSeverityType.Warning:
                    isValid = false;
                    break;

                default:
                    break;
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// The finalizer and Dispose() both end in Dispose(bool), which only sets the flag; the
        /// instance holds only a bool and strings.
        /// </summary>
        ~DynamicXmlSerializer()
        {
            Dispose(false);
        }

        public bool Disposed
        {
            get { return disposed; }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated calls do nothing.
            if (!disposed)
            {
                disposed = true;
            }
        }

        #endregion IDisposable Implementation

        #endregion public functions

        #region fields

        /// <summary>
        /// The result is valid.
        /// </summary>
        private bool isValid = true;

        /// <summary>
        /// Der interne Text.
        /// </summary>
        private string xml = string.Empty;

        /// <summary>
        /// The xsd.
        /// </summary>
        public string xsd = string.Empty;

        #endregion fields
    }
}
