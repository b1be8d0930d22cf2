namespace BRADEZA.SolviMex.Controls.WPF.Windows {
    using System.Collections.ObjectModel;

    using BRADEZA.SolviMex.Core.Classes;
    using BRADEZA.SolviMex.Extensions;
    using BRADEZA.SolviMex.Protocols;
    using BRADEZA.SolviMex.Protocols.Objects;

    /// <summary>
    /// Display model for one meter-bus device. Most setters raise change notification for a derived
    /// display property, not for the property being set, so bindings follow the formatted text.
    /// </summary>
    public class MBusModel : ModelBase {

        #region Fields

        /// <summary>
        /// The generation
        /// </summary>
        private string generation;

        /// <summary>
        /// The related vib
        /// </summary>
        private int relatedVib;

        /// <summary>
        /// The hash
        /// </summary>
        private string hash;

        /// <summary>
        /// The manufacturer
        /// </summary>
        private string manufacturer;

        /// <summary>
        /// The medium
        /// </summary>
        private string medium;

        /// <summary>
        /// The medium byte
        /// </summary>
        private byte mediumByte;

        /// <summary>
        /// The names
        /// </summary>
        private ObservableCollection<string> names;

        /// <summary>
        /// The objects
        /// </summary>
        private ObservableCollection<MBusDataObject> objects;

        private uint number;

        private byte gen;

        private bool preSelected;

        private byte[] manuBytes;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBusModel" /> class.
        /// </summary>
        public MBusModel() {
            // Starts with an empty array rather than null, so Manufacturer can format it before
            // any bytes are assigned.
            this.ManuBytes = new byte[0];
            this.mediumByte = 0;
            this.manufacturer = string.Empty;
            this.generation = string.Empty;
            this.medium = string.Empty;
            // -1 stands for "no related entry" until a real index or number is set.
            this.RelatedVib = -1;
            this.hash = string.Empty;
            this.Objects = new ObservableCollection<MBusDataObject>();
            this.Names = new ObservableCollection<string>();
        }

        #endregion

        #region Public Properties
        
        /// <summary>
        /// Shows the byte both in decimal and as hex. For example, Gen = 16 gives "16 (" followed
        /// by the hex text of 16 and ")".
        /// </summary>
        public string Generation => string.Format("{0} ({1})", this.Gen, this.Gen.ToHexString());
                
        
        /// <summary>
        ///     Gets or sets the hash.
        /// </summary>
        /// <value>
        ///     The hash.
        /// </value>
        public string Hash {
            get => this.hash;
            set {
                this.hash = value;
                this.NotifyPropertyChanged("Hash");
            }
        }




        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        public string Manufacturer {
            // Built on every read from manuBytes, so it only refreshes in the UI when ManuBytes
            // raises the "Manufacturer" notification.
            get => LibraryFunctions.ConvertHexToManufacturer(this.manuBytes) + " (" + manuBytes.ToHexString() + ")";
        }

        /// <summary>
        /// Gets the medium.
        /// </summary>
        /// <value>
        /// The medium.
        /// </value>
        public string Medium => string.Format("{0} - {1}", (int)this.MediumByte, ((VariableDataMediums)this.MediumByte).GetEnumDescription());
        
        /// <summary>
        /// Gets or sets the medium byte.
        /// </summary>
        /// <value>
        /// The medium byte.
        /// </value>
        public byte MediumByte {
            get => this.mediumByte;
            set {
                this.mediumByte = value;
                // Notifies "Medium" and not "MediumByte", because the bound display text is
                // derived from this byte.
                this.NotifyPropertyChanged("Medium");
            }
        }

        /// <summary>
        /// Gets or sets the objects.
        /// </summary>
        /// <value>
        /// The objects.
        /// </value>
        public ObservableCollection<MBusDataObject> Objects {
            get => this.objects;
            set => this.objects = value;
        }

        /// <summary>
        /// Gets or sets the names.
        /// </summary>
        /// <value>
        /// The names.
        /// </value>
        public ObservableCollection<string> Names {
            get => this.names;
            set => this.names = value;
        }

        public byte[] ManuBytes {
            get => this.manuBytes;
            set {
                this.manuBytes = value;
                // Notifies "Manufacturer", whose text is derived from these bytes.
                this.NotifyPropertyChanged("Manufacturer");
            }
        }


        public byte Gen {
            get => this.gen;
            set {
                this.gen = value;
                // Notifies "Generation", the formatted text derived from Gen.
                this.NotifyPropertyChanged("Generation");
            }
        }
        public bool PreSelected {
            get => this.preSelected;
            set {
                this.preSelected = value;
                this.NotifyPropertyChanged("PreSelected");
            }
        }


        public int RelatedVib {
            get => this.relatedVib;
            set {
                this.relatedVib = value;
                this.NotifyPropertyChanged("RelatedVib");
            }
        }

        public uint Number {
            get => this.number;
            set {
                this.number = value;
                this.NotifyPropertyChanged("Number");
            }
        }
        #endregion

        #region Methods
             

        /// <summary>
        /// Writes the field directly, so no "Manufacturer" notification fires and a bound
        /// manufacturer text keeps its old value until the next change. Medium, Gen, Number and
        /// RelatedVib are left as they are.
        /// </summary>
        public void Clear() {
            this.Objects.Clear();
            this.Names.Clear();
            this.Hash = string.Empty;
            this.manuBytes = new byte[0];
        }
        #endregion

    }
}
