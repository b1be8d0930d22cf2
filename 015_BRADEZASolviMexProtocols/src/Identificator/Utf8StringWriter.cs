using System.IO;
using System.Text;

namespace BRADEZA.SolviMex.Protocols.Identificator
{
    /// <summary>
    /// A string writer that only supports UTF8 encoding. Used for serializing class to UTF8 formatted XML
    /// </summary>
    class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Access the encoding for current instance. Will always return Encoding.UTF8.
        /// </summary>
        public override Encoding Encoding
        {
            // XmlWriter copies this value into the XML declaration, so output declares utf-8
            // instead of StringWriter's default UTF-16.
            get { return Encoding.UTF8; }
        }
    }
}
