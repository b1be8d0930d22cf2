using BRADEZA.SolviMex.Core.Classes;
using BRADEZA.SolviMex.Core.Devices.MLogX;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Controls.WPF.ValidationAttributes;
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text;

namespace MLogXPlugin.Model
{
    /// <summary>
    /// stores the parameter for the m-bus settings
    /// </summary>
    [Serializable]
    public class MBusValues : ModelBase
    {
        private int deviceNumber;
        private LogIntervals loggingInterval;

        private VariableDataMediums mediumName;
        private int primaryID;
        /// <summary>
        /// New instances start at 2400 baud and with communication disabled.
        /// </summary>
        private Baudrates baudrate = Baudrates.TwoThousendFourHundredBaud;
        private Confirmations communicationState = Confirmations.Disabled;
        private string generationByte = string.Empty;
        private string manufacturer = string.Empty;
        private string manufacturerByte = string.Empty;
        private VariableDataMediums medium = VariableDataMediums.None;
        private string mediumByte = string.Empty;
        private string secondaryID = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="MBusValues" /> class.
        /// </summary>
        public MBusValues()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MBusValues" /> class.
        /// </summary>
        /// <param name="mbus">The mbus.</param>
        public MBusValues(MBusValues mbus)
        {
            // Values are assigned through the setters, so validation and change notification run.
            // The order matters. Manufacturer derives a byte, and ManufacturerByte then overwrites
            // it and re-derives the name. Medium writes MediumByte, which is then set from the
            // source. In both pairs the source's byte value wins.
            Baudrate = mbus.Baudrate;
            DeviceNumber = mbus.DeviceNumber;
            GenerationByte = mbus.GenerationByte;
            LoggingInterval = mbus.LoggingInterval;
            Manufacturer = mbus.Manufacturer;
            ManufacturerByte = mbus.ManufacturerByte;
            Medium = mbus.Medium;
            MediumByte = mbus.MediumByte;
            MediumName = mbus.MediumName;
            PrimaryID = mbus.PrimaryID;
            SecondaryID = mbus.SecondaryID;
            CommunicationState = mbus.CommunicationState;
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Baudrate and DeviceNumber keep their current values. Everything else returns to the
            // unset pattern.
            LoggingInterval = LogIntervals.FifteenMinute;
            GenerationByte = "FF";
            DeviceNumber = DeviceNumber;
            ManufacturerByte = "FFFF";
            PrimaryID = 0;
            SecondaryID = "00000000";
            MediumByte = "FF";
            // 0xFF = 255 is cast to the enum whether or not a member has that value. The Medium
            // setter then writes "FF" back to MediumByte.
            Medium = (VariableDataMediums)int.Parse(MediumByte, NumberStyles.AllowHexSpecifier);
            CommunicationState = Confirmations.Disabled;
        }

        /// <summary>
        /// Gets or sets the baudrate.
        /// </summary>
        /// <value>
        /// The baudrate.
        /// </value>
        public Baudrates Baudrate
        {
            get => baudrate;

            set
            {
                // Every setter except Manufacturer and MediumName raises PropertyChanged only when
                // the value actually changes.
                if (value != baudrate)
                {
                    baudrate = value;
                    NotifyPropertyChanged(nameof(Baudrate));
                }
            }
        }

        /// <summary>
        /// Gets or sets the state of the communication.
        /// </summary>
        /// <value>
        /// The state of the communication.
        /// </value>
        public Confirmations CommunicationState
        {
            get => communicationState;

            set
            {
                if (value != communicationState)
                {
                    communicationState = value;
                    NotifyPropertyChanged(nameof(CommunicationState));
                }
            }
        }

        /// <summary>
        /// Gets or sets the device number.
        /// </summary>
        /// <value>
        /// The device number.
        /// </value>
        public int DeviceNumber
        {
            get => deviceNumber;

            set
            {
                if (value != deviceNumber)
                {
                    deviceNumber = value;
                    NotifyPropertyChanged(nameof(DeviceNumber));
                }
            }
        }

        /// <summary>
        /// Gets or sets the generation byte.
        /// </summary>
        /// <value>
        /// The generation byte.
        /// </value>
        [AcceptingOnlyHexValuesAttribute]
        public string GenerationByte
        {
            get => generationByte;

            set
            {
                if (value != generationByte)
                {
                    // Validation runs before the field is stored.
                    this.ValidateProperty(value, nameof(GenerationByte));
                    generationByte = value;
                    NotifyPropertyChanged(nameof(GenerationByte));
                }
            }
        }

        /// <summary>
        /// Gets or sets the logging interval.
        /// </summary>
        /// <value>
        /// The logging interval.
        /// </value>
        public LogIntervals LoggingInterval
        {
            get => loggingInterval;

            set
            {
                if (value != loggingInterval)
                {
                    loggingInterval = value;
                    NotifyPropertyChanged(nameof(LoggingInterval));
                }
            }
        }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        [AcceptingOnlyLettersAttribute]
        public string Manufacturer
        {
            get => manufacturer;

            // There is no change check here, so every assignment re-derives the byte and notifies.
            // For example, "abc" becomes "ABC": 1*1024 + 2*32 + 3 = 1091, stored as "443". The
            // field is written directly so the ManufacturerByte setter does not run and loop back.
            set
            {
                this.ValidateProperty(value, nameof(Manufacturer));
                manufacturer = value.ToUpper();
                manufacturerByte = ConvertManufacturerToHex(manufacturer);
                NotifyPropertyChanged(nameof(ManufacturerByte));
                NotifyPropertyChanged(nameof(Manufacturer));
            }
        }

        /// <summary>
        /// Gets or sets the manufacturer byte.
        /// </summary>
        /// <value>
        /// The manufacturer byte.
        /// </value>
        [AcceptingOnlyHexValuesAttribute]
        public string ManufacturerByte
        {
            get => manufacturerByte;

            set
            {
                if (value != manufacturerByte)
                {
                    this.ValidateProperty(value, nameof(ManufacturerByte));
                    manufacturerByte = value;
                    // The backing field is written directly, for the same reason as in the
                    // Manufacturer setter. A byte string that does not parse as hex leaves the
                    // name empty.
                    manufacturer = ConvertHexToManufacturer(value);
                    NotifyPropertyChanged(nameof(Manufacturer));
                    NotifyPropertyChanged(nameof(ManufacturerByte));
                }
            }
        }

        /// <summary>
        /// Gets or sets the medium.
        /// </summary>
        /// <value>
        /// The medium.
        /// </value>
        public VariableDataMediums Medium
        {
            get => medium;

            set
            {
                if (value != medium)
                {
                    medium = value;
                    // Set through the property, so the byte is validated and notified as well. For
                    // example, 7 becomes "07". Setting MediumByte alone never updates Medium.
                    MediumByte = ((int)value).ToString("X2");
                    NotifyPropertyChanged(nameof(Medium));
                }
            }
        }

        /// <summary>
        /// Gets or sets the medium byte.
        /// </summary>
        /// <value>
        /// The medium byte.
        /// </value>
        [AcceptingOnlyHexValuesAttribute]
        [StringLength(4)]
        public string MediumByte
        {
            get => mediumByte;

            set
            {
                if (value != mediumByte)
                {
                    this.ValidateProperty(value, nameof(MediumByte));
                    mediumByte = value;
                    NotifyPropertyChanged(nameof(MediumByte));
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the medium.
        /// </summary>
        /// <value>
        /// The name of the medium.
        /// </value>
        public VariableDataMediums MediumName
        {
            get => mediumName;

            set
            {
                // MediumName always notifies, is not linked to Medium, and is not part of Equals.
                mediumName = value;
                NotifyPropertyChanged(nameof(MediumName));
            }
        }

        /// <summary>
        /// Gets or sets the primary ID.
        /// </summary>
        /// <value>
        /// The primary ID.
        /// </value>
        [MinMaxValue(255, 0)]
        [AcceptingOnlyDigitsAttribute]
        public int PrimaryID
        {
            get => primaryID;

            set
            {
                // The attribute limits the primary ID to 0 to 255.
                if (value != primaryID)
                {
                    this.ValidateProperty(value, nameof(PrimaryID));
                    primaryID = value;
                    NotifyPropertyChanged(nameof(PrimaryID));
                }
            }
        }

        /// <summary>
        /// Gets or sets the secondary ID.
        /// </summary>
        /// <value>
        /// The secondary ID.
        /// </value>
        [StringLength(8, MinimumLength = 1)]
        [AcceptingOnlyDigitsAttribute]
        public string SecondaryID
        {
            get => secondaryID;

            set
            {
                if (value != secondaryID)
                {
                    this.ValidateProperty(value, nameof(SecondaryID));
                    secondaryID = value;
                    NotifyPropertyChanged(nameof(SecondaryID));
                }
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var p = obj as MBusValues;
            if (p == null)
            {
                return false;
            }

            // Only the byte forms are compared. Manufacturer, Medium and MediumName do not take
            // part. GetHashCode uses only the device number, so equal instances always share a
            // hash.
            return (CommunicationState == p.CommunicationState) &&
                   (Baudrate == p.Baudrate) &&
                   (DeviceNumber == p.DeviceNumber) &&
                   (ManufacturerByte == p.ManufacturerByte) &&
                   (GenerationByte == p.GenerationByte) &&
                   (MediumByte == p.MediumByte) &&
                   (PrimaryID == p.PrimaryID) &&
                   (SecondaryID == p.SecondaryID) &&
                   (LoggingInterval == p.LoggingInterval);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="p">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(MBusValues p)
        {
            if (p == null)
            {
                return false;
            }

            // Same rule as Equals(object).
            return (CommunicationState == p.CommunicationState) &&
                   (Baudrate == p.Baudrate) &&
                   (DeviceNumber == p.DeviceNumber) &&
                   (ManufacturerByte == p.ManufacturerByte) &&
                   (GenerationByte == p.GenerationByte) &&
                   (MediumByte == p.MediumByte) &&
                   (PrimaryID == p.PrimaryID) &&
                   (SecondaryID == p.SecondaryID) &&
                   (LoggingInterval == p.LoggingInterval);
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode() =>
            deviceNumber.GetHashCode();

        /// <summary>
        /// Converts a hex value from the m-bus capable device into a manufacturer name
        /// </summary>
        /// <param name="hex">Manufacturer from m-bus capable device</param>
        /// <returns>the translated name</returns>
        private string ConvertHexToManufacturer(string hex)
        {
            var sb = new StringBuilder();
            var value = new char[4];
            try
            {
                if (!string.IsNullOrEmpty(hex))
                {
                    var number = 0;
                    hex = hex.Replace(" ", "");
                    // Each letter takes 5 bits, with A = 1, stored as the letter code minus 64.
                    // For example, "0443" = 1091 splits into 1, 2, 3, giving "ABC". Bits above the
                    // lowest 15 are ignored.
                    if (int.TryParse(hex, NumberStyles.HexNumber, null, out number))
                    {
                        value[0] = (char)(((number >> 10) & 0x1F) + 64);
                        value[1] = (char)(((number >> 5) & 0x1F) + 64);
                        value[2] = (char)(((number) & 0x1F) + 64);
                        sb.Append(value[0]);
                        sb.Append(value[1]);
                        sb.Append(value[2]);
                    }
                }

                return sb.ToString();
            }
            finally
            {
                value = null!;
                sb.Clear();
                sb = null!;
            }
        }

        /// <summary>
        /// Converts a Company-Name to the needed byte-value for the device
        /// </summary>
        /// <param name="id">Company-Name</param>
        /// <returns>Converted byte value</returns>
        private string ConvertManufacturerToHex(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                // An empty name maps to the unset pattern, the same value Reset uses.
                return "FFFF";
            }

            var productionCode = 0;
            for (var counter = 0; counter <= id.Length - 1; counter++)
            {
                // Base-32 place value, with the last letter in the lowest 5 bits. More than three
                // letters push earlier letters beyond 15 bits, and the reverse conversion does not
                // read those bits.
                productionCode += (int)((id[counter] - 64) *
                                        Math.Pow(32, id.Length - 1 - counter));
            }

            // "X2" pads only to two digits, so three letters usually give three hex digits, for
            // example "443".
            return productionCode.ToString("X2");
        }
    }
}
