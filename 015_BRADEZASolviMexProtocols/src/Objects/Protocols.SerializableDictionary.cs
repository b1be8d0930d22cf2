namespace BRADEZA.SolviMex.Protocols.Objects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    ///     Einfache Implementierung eines serialisierbaren Dictionary
    /// </summary>
    /// <typeparam name="TKey">Beliebiger Einzigartiger Schlüssel</typeparam>
    /// <typeparam name="TValue">Wert</typeparam>
    [XmlRoot("dictionary")]
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Format des Ausgabestrings
        /// </summary>
        private const string Format = "{0}{{0}}{0}={1}{{1}}{1}";

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}"/> Klasse.
        /// </summary>
        public SerializableDictionary()
        {
        }

        /// <summary>
        ///     Erstellt eine NEUE Instanz der <see cref="SerializableDictionary{TKey,TValue}"/> Klasse.
        /// </summary>
        /// <param name="dictionary">Eine "IDictionary" Implementierung</param>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}" /> Klasse.
        /// </summary>
        /// <param name="comparer">Der zu verwendende Vergleicher für Schlüssel.</param>
        public SerializableDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}" /> Klasse.
        /// </summary>
        /// <param name="capacity">Die Anfangskapazität.</param>
        public SerializableDictionary(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}" /> Klasse.
        /// </summary>
        /// <param name="dictionary">Die anfänglichen Elemente für die Liste.</param>
        /// <param name="comparer">Der zu verwendende Vergleicher für Schlüssel.</param>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
            : base(dictionary, comparer)
        {
        }

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}" /> Klasse.
        /// </summary>
        /// <param name="capacity">Die Anfangskapazität.</param>
        /// <param name="comparer">Der zu verwendende Vergleicher für Schlüssel.</param>
        public SerializableDictionary(int capacity, IEqualityComparer<TKey> comparer)
            : base(capacity, comparer)
        {
        }

        /// <summary>
        ///     Erstellt eine neue Instanz der <see cref="SerializableDictionary{TKey,TValue}" /> Klasse.
        /// </summary>
        /// <param name="info">
        ///     Ein <see cref="SerializationInfo" />, der die Informationen enthält, die zum Serialisieren der
        ///     <see cref="SerializableDictionary{TKey,TValue}" /> Klasse benötigt werden.
        /// </param>
        /// <param name="context">
        ///     Ein <see cref="StreamingContext" />, der die Serialisierungsdatenquelle für die
        ///     <see cref="SerializableDictionary{TKey,TValue}" /> Klasse enthält.
        /// </param>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// This method is reserved and should not be used. When implementing the IXmlSerializable interface, you should return null (Nothing in Visual Basic) from this method, and instead, if specifying a custom schema is required, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute" /> to the class.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Xml.Schema.XmlSchema" /> that describes the XML representation of the object
        /// that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)" />
        /// method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)" /> method.
        /// </returns>
        public XmlSchema GetSchema() => null;

        /// <summary>
        /// Generates an object from its XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader" /> stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            // Serializers for the key and value types are built on every call. WriteXml builds the
            // same pair.
            var ks = new XmlSerializer(typeof(TKey));
            var vs = new XmlSerializer(typeof(TValue));

            // IsEmptyElement must be read before Read moves off the start tag. An empty dictionary
            // element has no end tag, so returning early keeps the final ReadEndElement from
            // running.
            var wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
            {
                return;
            }

            // Every child up to the closing tag must be an item element; anything else makes
            // ReadStartElement throw.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Element names are case-sensitive and must stay in step with WriteXml: item, Key
                // with a capital K, and value in lower case.
                reader.ReadStartElement("item");

                reader.ReadStartElement("Key");
                var key = (TKey)ks.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)vs.Deserialize(reader);
                reader.ReadEndElement();

                // Entries are added to whatever the dictionary already holds. A duplicate key
                // makes Add throw ArgumentException.
                this.Add(key, value);
                reader.ReadEndElement();
                // MoveToContent skips whitespace between items, so the EndElement test sees the
                // next real node.
                reader.MoveToContent();
            }

            // This consumes the closing dictionary tag, leaving the caller's reader positioned
            // past this element.
            reader.ReadEndElement();
        }

        /// <summary>
        ///     Erstellt aus dem Inhalte der der Klasse einen Ausgabestring (Standardformat)
        /// </summary>
        /// <returns>Ausgabestring</returns>
        public override string ToString() => this.ToString(",", false, true, "\"", "\"");

        /// <summary>
        ///     Erstellt aus dem Inhalte der der Klasse einen Ausgabestring (benutzerdefiniertes Format)
        /// </summary>
        /// <param name="delimitter">Trennzeichen zwischen Einträgen</param>
        /// <param name="useKeyQuotes">Quotes bei Schlüsseln verwenden</param>
        /// <param name="useValueQuotes">Quotes bei Werten verwenden</param>
        /// <param name="keyQuotes">Quoting Zeichen für Schlüssel</param>
        /// <param name="valueQuotes">Quoting Zeichen für Werte</param>
        /// <returns>Ausgabestring</returns>
        public string ToString(string delimitter, bool useKeyQuotes = false, bool useValueQuotes = true, string keyQuotes = "\"", string valueQuotes = "\"")
        {
            // Format is applied twice. The first pass places the quote characters around escaped
            // placeholders. With no key quotes and double-quote value quotes, it becomes
            // {0}="{1}", so an entry a with value 1 renders as a="1".
            var formatString = string.Format(Format, useKeyQuotes ? keyQuotes : string.Empty, useValueQuotes ? valueQuotes : string.Empty);

            // The delimiter goes before every entry except the first. Entries follow the
            // dictionary's enumeration order, and an empty dictionary yields an empty string.
            return this.Keys.Aggregate(string.Empty, (current, next) => current + (current.Length == 0 ? string.Format(formatString, next, this[next]) : delimitter + string.Format(formatString, next, this[next])));
        }

        /// <summary>
        /// Converts an object into its XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter" /> stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            // No wrapper element is written here. The caller writes the root element, and ReadXml
            // expects the reader to start on it.
            var ks = new XmlSerializer(typeof(TKey));
            var vs = new XmlSerializer(typeof(TValue));
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("Key");
                ks.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                vs.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
