/*
 * Holds one decoded data record of an M-Bus telegram. It keeps its value and raw bytes in the base
 * class, the DIF and VIF objects it was decoded from, an OBIS code, and descriptions keyed by DIF
 * value. XML serialization writes the record as a ValueInformationBlock element, but several
 * members are marked XmlIgnore and are not written. The copy constructor creates new DIF and VIF
 * objects but shares the Descriptions list and ObisInformation with the source. Equality has two
 * meanings: Equals(object) compares Number only, while the typed Equals compares every member.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// MbusDataObject
    /// </summary>
    [XmlRoot(ElementName = "ValueInformationBlock")]
    [XmlInclude(typeof(InterpreterValueTypes))]
    public class MBusDataObject : MBusObject, IDisposable, IEquatable<MBusDataObject>
    {
        #region Private Fields

        /// <summary>
        /// Lets Dispose(bool) run its cleanup and the base call once.
        /// </summary>
        private bool disposed = false;
        #endregion

        #region Public Contructors

        /// <summary>
        /// Builds a default instance with an empty DIF, VIF, description list and OBIS object;
        /// RelatedVib starts at -1 and ObjectType at Unknown.
        /// </summary>
        public MBusDataObject()
        {
            ObisCode = string.Empty;
            ValueType = InterpreterValueTypes.CounterReading;
            PreSelected = false;
            RelatedVib = -1;
            RelatedDif = new MBusDifObject();
            RelatedVif = new MBusVifObject();
            Unit = string.Empty;
            CanNormalize = true;
            VadevCode = string.Empty;
            OriginalUnit = string.Empty; ;
            Descriptions = new List<Description>();
            ObisInformation = new ObisObject();
            ObjectType = TelegramTyp.Unknown;
        }

        /// <summary>
        /// base(dataObject) copies the base-class state before the members below are copied.
        /// </summary>
        public MBusDataObject(MBusDataObject dataObject) : base(dataObject)
        {
            ObisCode = dataObject.ObisCode;
            VadevCode = dataObject.VadevCode;
            ValueType = dataObject.ValueType;
            PreSelected = dataObject.PreSelected;
            RelatedVib = dataObject.RelatedVib;
            Number = dataObject.Number;
            // New DIF and VIF instances are built from the source's, so the copy and the source do
            // not share these two objects.
            RelatedDif = new MBusDifObject(dataObject.RelatedDif);
            RelatedVif = new MBusVifObject(dataObject.RelatedVif);
            Unit = dataObject.Unit;
            CanNormalize = dataObject.CanNormalize;
            // The description list and the OBIS object are shared by reference, so AddDescription
            // or the Description setter on either object changes the other's descriptions too.
            Descriptions = dataObject.Descriptions;
            OriginalUnit = dataObject.OriginalUnit;
            ObisInformation = dataObject.ObisInformation;
            ObjectType = dataObject.ObjectType;
        }

        /// <summary>
        /// Sets only the value, the raw data and an empty description list; RelatedDif, RelatedVif,
        /// the strings and ObisInformation stay null here.
        /// </summary>
        public MBusDataObject(byte[] rawData, object value)
        {
            MbusValue = value;
            RelatedRawData = rawData;
            Descriptions = new List<Description>();
        }
        #endregion

        ~MBusDataObject()
        {
            // On the finalizer path disposing is false, so the DIF and VIF are left alone and only
            // the flag and the base cleanup run.
            Dispose(false);
        }

        [XmlIgnore]
        public TelegramTyp ObjectType { get; internal set; }

        [XmlIgnore]
        public string Description
        {
            get
            {
                // Lookup order: first the entry whose key equals the current DIF value, then the
                // first entry of any key, then the VIF's own text. Example: with entries {4:"A"}
                // and {5:"B"}, DIF value 5 gives "B", DIF value 6 gives "A", and an empty list
                // gives the VIF text. With a null RelatedDif the key match never succeeds.
                Description test = Descriptions.Find(x => x.key == RelatedDif?.Value);
                if (test != null)
                    return test.value;
                if (Descriptions.Count > 0)
                    return Descriptions[0].value;
                return RelatedVif?.ValueDescription;
            }
            set
            {
                // Writes under the current DIF value, adding an entry or overwriting the existing
                // one, so the getter then returns this text for the same DIF value.
                Description d = Descriptions.Find(x => x.key == RelatedDif.Value);
                if (d == null)
                {
                    d = new Description
                    {
                        value = value,
                        key = RelatedDif.Value
                    };
                    Descriptions.Add(d);
                }
                else
                {
                    d.value = value;
                    d.key = RelatedDif.Value;
                }
            }
        }

        [XmlIgnore]
        /// <summary>
        /// Gibt an ob der Wert normalisiert werden kann.
        /// </summary>
        public bool CanNormalize { get; set; }

        /// <summary>
        /// Gibt die Beschreibungen zum Eintrag aus
        /// </summary>
        [XmlArray(ElementName = "Descriptions", IsNullable = false)]
        [XmlArrayItem("Description")]
        public List<Description> Descriptions { get; set; }

        /// <summary>
        /// Information über den Typ der ObisNummer
        /// </summary>
        [XmlIgnore]
        public ObisObject ObisInformation { get; set; }

        /// <summary>
        /// Nummer des Eintrags auf den sich der Vermerk bezieht
        /// </summary>
        public int Number { get; set; }

        [XmlIgnore]
        /// <summary>
        /// ObisKode anhand dessen der Leistungswert zugeordnet wird
        /// </summary>
        public string ObisCode { get; set; }

        [XmlIgnore]
        /// <summary>
        /// Gibt den Vadev_Informationscode aus den Firmware-Service Informationen an.
        /// </summary>
        public string VadevCode { get; set; }

        /// <summary>
        /// TUL Parameter wurde gewählt
        /// </summary>
        public bool PreSelected { get; set; }

        /// <summary>
        /// Its Value selects the entry of Descriptions that the Description property reads and
        /// writes, and its extension count feeds GetLength.
        /// </summary>
        public MBusDifObject RelatedDif { get; set; }

        /// <summary>
        /// Referenz-Nummer auf einen VIB (Variables Informationsblock)
        /// </summary>
        public int RelatedVib { get; set; }

        /// <summary>
        /// Supplies the fallback description and the VIFE list that HasPeriodicValue and GetLength
        /// read.
        /// </summary>
        public MBusVifObject RelatedVif { get; set; }

        [XmlIgnore]
        /// <summary>
        /// Einheit des normalisierten Werts der sich im Wert befindet.
        /// </summary>
        public string Unit { get; internal set; }

        [XmlIgnore]
        /// <summary>
        /// Einheit wie im Originalen Objekt
        /// </summary>
        internal string OriginalUnit { get; set; }

        /// <summary>
        /// Interpretierter Typ des Wertes.
        /// </summary>
        public InterpreterValueTypes ValueType { get; set; }


        [XmlIgnore]
        public bool HasPeriodicValue
        {
            get
            {
                bool hasPerdiod = false;
                // True only for an extended VIF with at least two VIFEs whose second entry is 0x1E
                // or 0x1F. Example: VIFEs [x, 0x1F] give true, and a single VIFE gives false.
                if (RelatedVif != null && RelatedVif.HasExtension == true)
                {
                    if (RelatedVif.Vifes.Count > 1)
                    {
                        int value = RelatedVif.Vifes[1].Value;
                        hasPerdiod = (value == 0x1f || value == 0x1E);
                    }
                }
                return hasPerdiod;
            }
        }

        #region Public Methods

        /// <summary>
        /// Fügt eine möglische Beschreibung hinzu
        /// </summary>
        /// <param name="key"></param>
        /// <param name="description"></param>
        public void AddDescription(int key, string description)
        {
            // Adds an entry for a new key or overwrites the text of the existing entry, so each
            // key occurs once. Any exception, such as one from a null Descriptions list, is caught
            // and ignored, so the call never throws.
            try
            {
                if (!Descriptions.Exists(x => x.key == key))
                {
                    Descriptions.Add(new Description() { key = key, value = description });
                }
                else
                {
                    Description d = Descriptions.Find(x => x.key == key);
                    d.value = description;
                }
            }
            catch (Exception) { }
        }

        public int GetLength()
        {
            // Counts the raw data bytes, plus the DIF byte and its extensions, plus the VIF byte
            // and its extensions. Example: 4 data bytes, a DIF with one DIFE and a VIF with none
            // give 4 + 2 + 1 = 7.
            int length = 0;
            if (RelatedRawData != null)
                length += RelatedRawData.Length;
            if (RelatedDif != null)
                length += RelatedDif.Difes.Count + 1;
            if (RelatedVif != null)
                length += RelatedVif.Vifes.Count + 1;

            return length;
        }

        public override bool Equals(object obj)
        {
            // Two records with the same Number are equal whatever else differs; any other argument
            // type is passed to base.Equals.
            MBusDataObject detail = obj as MBusDataObject;
            if (detail != null)
                return detail.Number == Number;

            return base.Equals(obj);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // A second or later call returns at once, including a finalizer run after an explicit
            // Dispose.
            if (disposed == true)
                return;

            // The DIF and VIF are managed objects, so they are disposed only on an explicit
            // Dispose and never from the finalizer.
            if (disposing)
            {
                RelatedDif?.Dispose();
                RelatedVif?.Dispose();
            }
            // Shared cleanup logic.
            disposed = true;

            // Base cleanup runs on both paths, after this class's own cleanup.
            base.Dispose(disposing);
        }

        public bool Equals(MBusDataObject other)
        {
            // Compares every member. The default comparers treat the description list and the byte
            // array as equal only when both objects hold the same instance. Description and
            // HasPeriodicValue are recomputed on each side.
            return other != null &&
                   Valid == other.Valid &&
                   Disposed == other.Disposed &&
                   IndexInTelegram == other.IndexInTelegram &&
                   EqualityComparer<object>.Default.Equals(MbusValue, other.MbusValue) &&
                   EqualityComparer<object>.Default.Equals(OriginalMbusValue, other.OriginalMbusValue) &&
                   EqualityComparer<byte[]>.Default.Equals(RelatedRawData, other.RelatedRawData) &&
                   ObjectType == other.ObjectType &&
                   Description == other.Description &&
                   CanNormalize == other.CanNormalize &&
                   EqualityComparer<List<Description>>.Default.Equals(Descriptions, other.Descriptions) &&
                   EqualityComparer<ObisObject>.Default.Equals(ObisInformation, other.ObisInformation) &&
                   Number == other.Number &&
                   ObisCode == other.ObisCode &&
                   VadevCode == other.VadevCode &&
                   PreSelected == other.PreSelected &&
                   EqualityComparer<MBusDifObject>.Default.Equals(RelatedDif, other.RelatedDif) &&
                   RelatedVib == other.RelatedVib &&
                   EqualityComparer<MBusVifObject>.Default.Equals(RelatedVif, other.RelatedVif) &&
                   Unit == other.Unit &&
                   OriginalUnit == other.OriginalUnit &&
                   ValueType == other.ValueType &&
                   HasPeriodicValue == other.HasPeriodicValue;
        }

        public override int GetHashCode()
        {
            // Mixes the same members as Equals(MBusDataObject) by repeated multiply-and-add, so
            // objects that method calls equal get the same code.
            int hashCode = unchecked(-1545923595);
            hashCode = hashCode * -1521134295 + Valid.GetHashCode();
            hashCode = hashCode * -1521134295 + Disposed.GetHashCode();
            hashCode = hashCode * -1521134295 + IndexInTelegram.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(MbusValue);
            hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(OriginalMbusValue);
            hashCode = hashCode * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(RelatedRawData);
            hashCode = hashCode * -1521134295 + ObjectType.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + CanNormalize.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<List<Description>>.Default.GetHashCode(Descriptions);
            hashCode = hashCode * -1521134295 + EqualityComparer<ObisObject>.Default.GetHashCode(ObisInformation);
            hashCode = hashCode * -1521134295 + Number.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ObisCode);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(VadevCode);
            hashCode = hashCode * -1521134295 + PreSelected.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<MBusDifObject>.Default.GetHashCode(RelatedDif);
            hashCode = hashCode * -1521134295 + RelatedVib.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<MBusVifObject>.Default.GetHashCode(RelatedVif);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Unit);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(OriginalUnit);
            hashCode = hashCode * -1521134295 + ValueType.GetHashCode();
            hashCode = hashCode * -1521134295 + HasPeriodicValue.GetHashCode();
            return hashCode;
        }
    }
}
