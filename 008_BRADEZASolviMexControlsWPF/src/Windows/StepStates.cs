namespace BRADEZA.SolviMex.Controls.WPF.Windows {
    using BRADEZA.SolviMex.Core.Classes;

    /// <summary>
    /// Flags for which steps of the load and interpret flow are currently possible.
    /// </summary>
    public class StepStates : ModelBase {

        #region Fields

        /// <summary>
        /// The file loaded
        /// </summary>
        private bool fileLoaded;

        /// <summary>
        /// The interprete data
        /// </summary>
        private bool interpreteData;

        private bool canLoadFile;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StepStates" /> class.
        /// </summary>
        public StepStates() {
            // Writes the fields without notification, which is fine here because nothing can be
            // bound yet during construction.
            this.fileLoaded = false;
            this.interpreteData = false;
            this.CanLoadFile = false;

        }

        #endregion

        /// <summary>
        /// Resets FileLoaded, InterpreteData and CanLoadFile through their properties, so each
        /// raises a notification.
        /// </summary>
        public void ResetStates() {
            this.FileLoaded = false;
            this.InterpreteData = false;
            this.CanLoadFile = false;
        }
        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether a file is loaded.
        /// </summary>
        /// <value>
        /// <c>true</c> if a file is loaded; otherwise, <c>false</c>.
        /// </value>
        public bool FileLoaded {
            get => this.fileLoaded;
            set {
                this.fileLoaded = value;
                this.NotifyPropertyChanged("FileLoaded");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the data is interpreted.
        /// </summary>
        /// <value>
        /// <c>true</c> if the data is interpreted; otherwise, <c>false</c>.
        /// </value>
        public bool InterpreteData {
            get => this.interpreteData;
            set {
                this.interpreteData = value;
                this.NotifyPropertyChanged("InterpreteData");
            }
        }
        public bool CanLoadFile {
            get => this.canLoadFile;
            set {
                this.canLoadFile = value;
                this.NotifyPropertyChanged("CanLoadFile");
            }
        }

        #endregion
    }
}
