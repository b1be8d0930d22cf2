/*
 * Holds one interpreted M-Bus telegram: a header, an ordered list of data records, a footer,
 * untyped user data and identification fields, set up for XML serialization, equality, hashing and
 * a formatted text dump. Tagged tuples in the user data supply the log date and the key for a
 * wireless container record. GetWirelessContainer reinterprets that record's raw bytes, and
 * AddWirelessContainer and RemoveWirelessContainer splice the resulting records into DataObjects
 * or take them out, treating each record's Number as its list index and renumbering afterwards.
 * Normalizing, restoring and hashing go through interpreter or identifier objects created and
 * disposed on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using System.Text;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.Properties.MBus;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// The XmlInclude list lets XmlSerializer write and read the derived header, footer and record
    /// types that sit behind the base-typed properties at runtime.
    /// </summary>
    [XmlInclude(typeof(TimeBase))]
    [XmlInclude(typeof(ITelegram))]
    [XmlInclude(typeof(InterpreterValueTypes))]
    [XmlInclude(typeof(MBusDataHeaderObject))]
    [XmlInclude(typeof(MBusDataFooterObject))]
    [XmlInclude(typeof(MBusDataObject))]
    [XmlInclude(typeof(MBusVariableDataHeaderObject))]
    [XmlRoot(ElementName = "Telegram", IsNullable = false)]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class MBusTelegramObject : ITelegram, IDisposable, IEquatable<MBusTelegramObject>
    {
        #region Attribute

        /// <summary>
        /// Records in telegram order. The wireless splice methods expect each record's Number to
        /// equal its index here. Set to null on disposal.
        /// </summary>
        private List<MBusDataObject> dataObjects;
        private bool disposed;
        private MBusDataFooterObject footer;
        private MBusDataHeaderObject header;
        /// <summary>
        /// Readonly, so MeterTypes always returns the same collection; callers and the serializer
        /// add to it rather than replace it.
        /// </summary>
        private readonly ObservableCollection<string> meterTypes;
        private string telegramHash;
        private int telegramHashVersion;
        /// <summary>
        /// Kept only in memory: TelegramLength is marked XmlIgnore, and the copy constructor
        /// carries it over.
        /// </summary>
        private int telegramLenght;
        private TimeBase timeBase;
        /// <summary>
        /// Holds entries of any type. The date and key lookups only consider Tuple&lt;string,
        /// DateTime&gt; and Tuple&lt;string, byte[]&gt; items whose first item matches a resource
        /// name.
        /// </summary>
        private ArrayList userData;

        #endregion Attribute

        #region Konstruktor & Destruktor

        public MBusTelegramObject()
        {
            this.dataObjects = new List<MBusDataObject>();
            this.userData = new ArrayList();
            this.meterTypes = new ObservableCollection<string>();
            this.telegramHash = string.Empty;
            this.timeBase = TimeBase.UTC;
            this.telegramHashVersion = 0x1;
            this.footer = new MBusDataFooterObject();
            // A new telegram starts with a variable-data header, so ToString returns the base text
            // and the header is written as a VariableDataHeader element.
            this.header = new MBusVariableDataHeaderObject();
            // Interpreters read State's Syncronized and Normalized flags when decoding a wireless
            // container, so a fresh telegram starts with neither set.
            this.State = TelegramState.UnInterpreted;
        }

        /// <summary>
        /// Header, Footer and UserData are shared by reference with the source. DataObjects and
        /// MeterTypes get new collections, but their elements are still the same objects.
        /// </summary>
        public MBusTelegramObject(MBusTelegramObject telegram)
            : base(telegram)
        {
            // Because header and footer are shared, disposing either telegram disposes them for
            // the other as well.
            this.header = telegram.Header;
            this.footer = telegram.Footer;
            this.telegramLenght = telegram.TelegramLength;
            this.dataObjects = new List<MBusDataObject>(telegram.DataObjects);
            this.userData = telegram.UserData;
            this.meterTypes = new ObservableCollection<string>(telegram.MeterTypes);
            this.telegramHash = telegram.telegramHash;
            this.timeBase = telegram.timeBase;
            this.telegramHashVersion = telegram.TelegramHashVersion;
        }

        /// <summary>
        /// Runs only when Dispose was never called. With disposing false, header and footer are not
        /// disposed; only the two lists are dropped.
        /// </summary>
        ~MBusTelegramObject()
        {
            this.Dispose(false);
        }

        #endregion Konstruktor und Destruktor

        #region Properties

        /// <summary>
        /// The property has no setter, so on deserialization XmlSerializer adds the records to the
        /// list the constructor created.
        /// </summary>
        [XmlArray(ElementName = "ValueInformationBlocks", IsNullable = false, Order = 4)]
        [XmlArrayItem("ValueInformationBlock")]
        public List<MBusDataObject> DataObjects
        {
            get { return dataObjects; }
        }

        [XmlElement(ElementName = "Dif-Counting", Type = typeof(int), Order = 3, DataType = "int")]
        public int DifCount
        {
            // Computed from the record list on every read and never stored. It throws once the
            // telegram is disposed, because the list is then null.
            get { return dataObjects.Count; }
        }

        /// <summary>
        /// Returns the base text only when the header is an MBusVariableDataHeaderObject or a
        /// subtype of it; with no header or any other header type the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            var returnValue = string.Empty;
            if (Header != null && header is MBusVariableDataHeaderObject)
            {
                return base.ToString();
            }
            return returnValue;
        }

        [Display(AutoGenerateField = false)]
        [XmlIgnore()]
        public bool Disposed
        {
            get { return disposed; }
        }

        [XmlElement(ElementName = "Footer", Type = typeof(MBusDataFooterObject), Order = 6, IsNullable = false)]
        public MBusDataFooterObject Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        /// <summary>
        /// XmlSerializer picks the element name from the header's runtime type: VariableDataHeader,
        /// FixDataHeader or WirelessMBusHeader, and Header for the plain base type.
        /// </summary>
        [XmlElement(ElementName = "Header", IsNullable = false, Type = typeof(MBusDataHeaderObject), Order = 2)]
        [XmlElement(ElementName = "VariableDataHeader", IsNullable = false, Type = typeof(MBusVariableDataHeaderObject), Order = 2)]
        [XmlElement(ElementName = "FixDataHeader", IsNullable = false, Type = typeof(MBusFixedDataHeaderObject), Order = 2)]
        [XmlElement(ElementName = "WirelessMBusHeader", IsNullable = false, Type = typeof(WirelessMBusHeaderObject), Order = 2)]
        public MBusDataHeaderObject Header
        {
            get { return header; }
            set { header = value; }
        }

        [XmlArray(ElementName = "MeterNames", IsNullable = false, Order = 0)]
        [XmlArrayItem("MeterName")]
        public ObservableCollection<string> MeterTypes
        {
            get { return meterTypes; }
        }

        [XmlElement(ElementName = "Hash", Type = typeof(string), Order = 7, IsNullable = false)]
        public string TelegramHash
        {
            get { return telegramHash; }
            set { telegramHash = value; }
        }

        [XmlElement(ElementName = "TelegramVersion", Type = typeof(int), Order = 8, IsNullable = false)]
        public int TelegramHashVersion
        {
            get { return telegramHashVersion; }
            set { telegramHashVersion = value; }
        }

        [XmlIgnore()]
        public int TelegramLength
        {
            get { return telegramLenght; }
            set { telegramLenght = value; }
        }

        [XmlIgnore()]
        public DateTime? TelegramDate
        {
            // Recomputed from UserData on every read, so it follows changes to the user data and
            // is not serialized.
            get { return GetTelegramDate(); }
        }

        [XmlElement(ElementName = "TimeBase", Type = typeof(TimeBase), Order = 9, IsNullable = false)]
        public TimeBase TimeBase
        {
            get { return timeBase; }
            set { timeBase = value; }
        }

        [XmlArray(ElementName = "UserData", IsNullable = false, Order = 5)]
        [XmlArrayItem("UData", typeof(object))]
        public ArrayList UserData
        {
            get { return userData; }
        }

        #endregion Properties

        #region Methode

        #region HerstellerMethoden

        /// <summary>
        /// Each call creates a new MBusInterpreter, passes this telegram to it to be changed in
        /// place, and disposes it afterwards. UnNormalizeValue follows the same pattern with
        /// RestoreOriginal.
        /// </summary>
        public override void NormalizeValue()
        {
            using (var interpreter = new MBusInterpreter())
            {
                interpreter.NormalizeValue(this);
            }
        }

        public override void UnNormalizeValue()
        {
            using (var interpreter = new MBusInterpreter())
            {
                interpreter.RestoreOriginal(this);
            }
        }

        #region Wireless
        /// <summary>
        /// Decodes the container record and inserts copies of its records straight after it. This
        /// is not guarded against repeats: calling it twice inserts the records twice.
        /// </summary>
        public void AddWirelessContainer()
        {
            var container = this.GetWirelessContainer();
            if (container != null && container is WirelessMBusTelegramObject)
            {
                // GetWirelessContainer found a matching record, so FirstOrDefault is not null
                // here. Example: container record Number 3 whose payload holds two records; they
                // go in at indexes 4 and 5, and the records formerly at 4 onward shift down by
                // two.
                var maxNumber = this.DataObjects.Where(x => ((x.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD) && (x.RelatedVif.ExistExtension(59)))).FirstOrDefault().Number + 1;
                var maxValue = container.DataObjects.LastOrDefault();
                // If the container decodes to no records, nothing is inserted and the Numbers stay
                // as they are.
                if (maxValue != null)
                {
                    for (int i = 0; i < container.DataObjects.Count; i++)
                    {
                        DataObjects.Insert(maxNumber + i, new MBusDataObject(container.DataObjects[i]));
                    }
                    // The inserts push later records to new indexes, so every Number is rewritten
                    // to its index to keep Number == index for the next splice and for
                    // GetSpecificVib.
                    for (int i = 0; i < DataObjects.Count; i++)
                    {
                        DataObjects[i].Number = i;
                    }
                }
            }
        }
        /// <summary>
        /// Looks for user-data tuples tagged with the log-date resource name. It returns a value
        /// only when exactly one such entry exists; with none or several it returns null.
        /// </summary>
        internal DateTime? GetTelegramDate()
        {
            DateTime? returnValue = null;
            var dataObject = this.UserData.Cast<Object>().Where(key => key is Tuple<string, DateTime> && (key as Tuple<string, DateTime>).Item1 == MbusResources.MLogDate);
            if (dataObject.Any() && dataObject.Count() == 0x1)
            {
                returnValue = (dataObject.First() as Tuple<string, DateTime>).Item2;
            }
            return returnValue;
        }
        /// <summary>
        /// Follows the same rule as GetTelegramDate, but for the byte-array key entry. With no
        /// match, or more than one, it returns an empty array rather than null.
        /// </summary>
        public byte[] GetWirelessKey()
        {
            var key = new byte[] { };
            var dataObject = this.UserData.Cast<Object>().Where(value => value is Tuple<string, byte[]> && (value as Tuple<string, byte[]>).Item1 == MbusResources.ContainerKey);
            if (dataObject.Any() && dataObject.Count() == 0x1)
            {
                key = (dataObject.First() as Tuple<string, byte[]>).Item2;
            }
            return key;
        }
        /// <summary>
        /// Finds the first container record: one whose VIF has the LinearExtensionFD integral value
        /// and extension 59. Its raw data is then decoded as a wireless telegram. It returns null
        /// when there is no such record or when the result is not a WirelessMBusTelegramObject.
        /// </summary>
        private WirelessMBusTelegramObject GetWirelessContainer()
        {
            var dataObject = this.DataObjects.Where(x => ((x.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD) && (x.RelatedVif.ExistExtension(59)))).FirstOrDefault();
            if (dataObject != null)
            {
                WirelessMBusTelegramObject telegram = null;
                var maxNumber = dataObject.Number + 1;
                using (var interpreter = new WirelessMBusInterpreter())
                {
                    // The key comes from user data, so it must be added before this call;
                    // otherwise an empty key is passed.
                    interpreter.SetInformation(this.GetWirelessKey());
                    interpreter.IsMBusContainer = true;
                    // Decoded records are numbered from the slot just after the container record,
                    // which matches where AddWirelessContainer inserts them.
                    interpreter.FirstNumber = maxNumber;
                    // Passes on this telegram's synchronized and normalized flags, so the payload
                    // is decoded in the same state as the outer records.
                    telegram = interpreter.InterpreteData(dataObject.RelatedRawData, State.HasFlag(TelegramState.Syncronized), State.HasFlag(TelegramState.Normalized)) as WirelessMBusTelegramObject;
                    if (telegram != null)
                    {
                        return telegram;
                    }
                }
            }
            return null;
        }
        public void RemoveWirelessContainer()
        {
            // The container is decoded again here only to learn how many records it holds. Removal
            // therefore depends on the key and raw data still giving the same count that
            // AddWirelessContainer inserted.
            var container = this.GetWirelessContainer();
            if (container != null && container is WirelessMBusTelegramObject)
            {
                // The wrapped records stand right after the container record, where
                // AddWirelessContainer put them (Number taken as the list index). The renumbering
                // below restores Number == index for the remaining records.
                var maxNumber = this.DataObjects.Where(x => ((x.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD) && (x.RelatedVif.ExistExtension(59)))).FirstOrDefault().Number;
                DataObjects.RemoveRange(maxNumber + 1, container.DataObjects.Count);
                for (int i = 0; i < DataObjects.Count; i++)
                {
                    DataObjects[i].Number = i;
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns the MD5-based hash from MBusIdentifier without storing it. Assign it to
        /// TelegramHash if the serialized Hash element should reflect it.
        /// </summary>
        public string ComputeHash()
        {
            using (var identifier = new MBusIdentifier())
            {
                return identifier.ComputeMD5Hash(this);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A linear search by Number, not by index. It returns the first match, or null when no
        /// record has that Number.
        /// </summary>
        public MBusDataObject GetSpecificVib(int number)
        {
            for (int i = 0; i < dataObjects.Count; i++)
            {
                if (dataObjects[i].Number == number)
                {
                    return dataObjects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. Header and footer are disposed only
        /// on the explicit path. After this, DataObjects and UserData return null, so most members
        /// that read them can no longer be used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.header != null)
                    {
                        this.header.Dispose();
                    }
                    if (this.footer != null)
                    {
                        this.footer.Dispose();
                    }
                }
                this.dataObjects = null;
                this.userData = null;
                this.disposed = true;
            }
        }

        /// <summary>
        /// The identification number of the header, eight digits ("12345678"); empty without a header.
        /// </summary>
        public override string GetSerialNumber()
        {
            return this.Header == null ? string.Empty : this.Header.IdentificationNumber.ToString("D8");
        }

        #region OutputFomated

        /// <summary>
        /// The dump is built in a fixed order: raw bytes first, then the header block, which is
        /// skipped when there is no header, then the application-layer table.
        /// </summary>
        public override string OutputFormated()
        {
            var sb = new StringBuilder();
            this.OutputRaw(sb);
            this.OutputHeader(sb);
            this.OutputAppLayer(sb);
            return sb.ToString();
        }

        /// <summary>
        /// The date line appears only when exactly one log-date entry exists in the user data.
        /// </summary>
        protected virtual void OutputRaw(StringBuilder sb)
        {
            this.OutputBeforSection(sb);
            var dateTime = this.GetTelegramDate();
            if (dateTime != null)
            {
                sb.AppendLine(dateTime.ToString());
            }
            // The length is shown twice, in decimal and as hex: 20 bytes gives "20" and the
            // extension's hex form of 20.
            sb.Append(string.Format("Rohdaten: {0}(Länge: {1} - 0x{2}){3}",
                Environment.NewLine,
                this.RawData.Length,
                this.RawData.Length.ToHexString(),
                Environment.NewLine
                ));
            sb.Append(Environment.NewLine);
            // Counts the 16-byte blocks already placed on the current line.
            int tmp = 0;
            var data = this.RawData.ToHexString(false, true).Split(' ');
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i]);
                // After every 16th byte, the first two blocks on a line are followed by five
                // spaces and the third by a line break. Example: 50 bytes print bytes 1-48 on one
                // line in three blocks, then bytes 49-50 on the next.
                if (i % 16 == 15)
                {
                    if (tmp < 2)
                    {
                        sb.Append(string.Empty.PadLeft(5));
                        tmp++;
                    }
                    else
                    {
                        sb.Append(Environment.NewLine);
                        tmp = 0;
                    }
                }
                else
                {
                    sb.Append(string.Empty.PadLeft(1));
                }
            }
            this.OutputAfterSection(sb);
        }

        /// <summary>
        /// Each header type writes its own text; this method only adds the section markers around
        /// it.
        /// </summary>
        protected void OutputHeader(StringBuilder sb)
        {
            if (this.header != null)
            {
                this.OutputBeforSection(sb);
                header.OutputFormated(sb);
                this.OutputAfterSection(sb);
            }
        }

        /// <summary>
        /// Writes a fixed-width table with one row per record. Each column holds the DIF and DIFE
        /// bytes, the VIF and VIFE bytes, the raw data, the value, the unit, the data type, the
        /// value type, the description and the OBIS code.
        /// </summary>
        protected virtual void OutputAppLayer(StringBuilder sb)
        {
            sb.Append("Application Layer: " + Environment.NewLine + Environment.NewLine);
            var headRaw = "Rohdaten";
            var headValue = "Wert";
            var headUnit = "Einheit";
            var headObis = "OBIS";
            var headDescription = "Beschreibung";
            var headValueType = "Werteart";
            var headDif = "Dif";
            var headVif = "Vif";
            var headDataType = "Datentyp";

            // Max throws on an empty sequence, so with no records only the title is written and
            // the table is left out.
            if (this.DataObjects.Count > 0)
            {
                // Each column width is the largest MaxLength result over all records for that
                // column, with the column heading passed in. Headings and cells are then padded to
                // that width so the columns line up.
                int lengthDif = this.DataObjects.Max(s => (s.RelatedDif.Value.ToHexString(false) + " " + s.RelatedDif.DifeValues.ToHexString(false, true)).MaxLength(headDif));
                int lenthVif = this.DataObjects.Max(s => (s.RelatedVif.Value.ToHexString(false) + " " + s.RelatedVif.VifeValues.ToHexString(false, true)).MaxLength(headVif));
                int lenthRaw = this.DataObjects.Max(s => s.RelatedRawData.ToHexString(false, true).MaxLength(headRaw));
                int lengthValue = this.DataObjects.Max(s => s.MbusValue.ToString().MaxLength(headValue));
                int lengthUnit = this.DataObjects.Max(s => s.Unit.MaxLength(headUnit));
                int lengthDataType = this.DataObjects.Max(s => s.RelatedDif.Encoding.GetEnumDescription().MaxLength(headDataType));
                int lengthValueType = this.DataObjects.Max(s => s.ValueType.GetEnumDescription().MaxLength(headValueType));
                int lengthDescription = this.DataObjects.Max(s => s.Description.MaxLength(headDescription));
                int lengthObis = this.DataObjects.Max(s => s.ObisCode.MaxLength(headObis));

                headRaw = headRaw.PadRight(lenthRaw);
                headValue = headValue.PadRight(lengthValue);
                headUnit = headUnit.PadRight(lengthUnit);
                headObis = headObis.PadRight(lengthObis);
                headDescription = headDescription.PadRight(lengthDescription);
                headObis = headObis.PadRight(lengthObis);
                headValueType = headValueType.PadRight(lengthValueType);
                headDif = headDif.PadRight(lengthDif);
                headVif = headVif.PadRight(lenthVif);
                headDataType = headDataType.PadRight(lengthDataType);

                #region Kopfzeile

                // Each cell is framed by "| " on the left and " " on the right, so the separator
                // row uses width + 2 dashes per column to line up with the borders.
                var headLine = "| " + headDif +
                " | " + headVif +
                " | " + headRaw +
                " | " + headValue +
                " | " + headUnit +
                " | " + headDataType +
                " | " + headValueType +
                " | " + headDescription +
                " | " + headObis +
                " |" + Environment.NewLine +
                "+" + new String('-', lengthDif + 2) +
                 "+" + new String('-', lenthVif + 2) +
                 "+" + new String('-', lenthRaw + 2) +
                 "+" + new String('-', lengthValue + 2) +
                 "+" + new String('-', lengthUnit + 2) +
                 "+" + new String('-', lengthDataType + 2) +
                "+" + new String('-', lengthValueType + 2) +
                 "+" + new String('-', lengthDescription + 2) +
                 "+" + new String('-', lengthObis + 2) +
                 "+" + Environment.NewLine;

                sb.Append(headLine);

                #endregion Kopfzeile

                // One builder is reused for all rows and cleared after each row is copied out.
                var tmp = new StringBuilder();

                for (int i = 0; i < DataObjects.Count; i++)
                {
                    tmp.Append("| ");
                    tmp.Append(string.Format("{0} {1}", dataObjects[i].RelatedDif.Value.ToHexString(false), dataObjects[i].RelatedDif.DifeValues.ToHexString(false, true)).PadRight(lengthDif));
                    tmp.Append(" | " + string.Format("{0} {1}", dataObjects[i].RelatedVif.Value.ToHexString(false), dataObjects[i].RelatedVif.VifeValues.ToHexString(false, true)).PadRight(lenthVif));
                    tmp.Append(" | " + dataObjects[i].RelatedRawData.ToHexString(false, true).PadRight(lenthRaw));
                    tmp.Append(" | " + dataObjects[i].MbusValue.ToString().PadRight(lengthValue));
                    tmp.Append(" | " + dataObjects[i].Unit.PadRight(lengthUnit));
                    tmp.Append(" | " + dataObjects[i].RelatedDif.Encoding.GetEnumDescription().PadRight(lengthDataType));
                    tmp.Append(" | " + dataObjects[i].ValueType.GetEnumDescription().PadRight(lengthValueType));
                    tmp.Append(" | " + dataObjects[i].Description.PadRight(lengthDescription));
                    tmp.Append(" | " + dataObjects[i].ObisCode.PadRight(lengthObis));
                    tmp.Append(" |");

                    var line = tmp.ToString();
                    sb.AppendLine(line);
                    tmp.Clear();
                }
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine);
            }
        }

        #endregion OutputFomated

        /// <summary>
        /// Passing an object of any other type, or null, ends up in the typed overload with null
        /// and returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as MBusTelegramObject);
        }

        /// <summary>
        /// Compares the raw bytes, state, validity, record, meter-type and user-data sequences
        /// element by element, plus header, footer, hash fields, length, date, time base and
        /// disposal flag. Two copies made with the copy constructor share header and footer, so
        /// those two comparisons hold by reference as well.
        /// </summary>
        public bool Equals(MBusTelegramObject other)
        {
            return other != null &&
                   RawData.SequenceEqual(other.RawData) &&
                   IsValid == other.IsValid &&
                   State == other.State &&
                   DataObjects.SequenceEqual(other.DataObjects) &&
                   DifCount == other.DifCount &&
                   Disposed == other.Disposed &&
                   EqualityComparer<MBusDataFooterObject>.Default.Equals(Footer, other.Footer) &&
                   EqualityComparer<MBusDataHeaderObject>.Default.Equals(Header, other.Header) &&
                   MeterTypes.SequenceEqual(other.MeterTypes) &&
                   TelegramHash == other.TelegramHash &&
                   TelegramHashVersion == other.TelegramHashVersion &&
                   TelegramLength == other.TelegramLength &&
                   TelegramDate == other.TelegramDate &&
                   this.TimeBase == other.TimeBase &&
                   UserData.Cast<object>().SequenceEqual(other.UserData.Cast<object>());
        }

        /// <summary>
        /// Starts at 91 and for each member multiplies by 7 and adds its hash. It uses only members
        /// that Equals also compares, such as the raw-data length rather than its content, so equal
        /// telegrams hash alike. Header, Footer and TelegramHash must not be null here.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 13 * 7;
            hashCode = ((hashCode * 7) + this.IsValid.GetHashCode());
            hashCode = ((hashCode * 7) + this.RawData.Length.GetHashCode());
            hashCode = ((hashCode * 7) + this.State.GetHashCode());
            hashCode = ((hashCode * 7) + this.TelegramHash.GetHashCode());
            hashCode = ((hashCode * 7) + this.Header.GetHashCode());
            hashCode = ((hashCode * 7) + this.Footer.GetHashCode());
            hashCode = ((hashCode * 7) + this.TelegramHashVersion.GetHashCode());
            hashCode = ((hashCode * 7) + this.TimeBase.GetHashCode());
            hashCode = ((hashCode * 7) + this.DifCount.GetHashCode());
            // The record hashes are folded in order with the same times-7 step, so two telegrams
            // with the same records in a different order usually hash differently.
            hashCode = ((hashCode * 7) + this.DataObjects.Aggregate(0, (h, d) => (h * 7) + d.GetHashCode()));
            hashCode = ((hashCode * 7) + this.TelegramLength.GetHashCode());
            return hashCode;
        }

        #endregion HerstellerMethoden

        #endregion Methode
    }
}
