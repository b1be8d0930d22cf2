namespace BRADEZA.SolviMex.Controls.WPF.Windows {
    using System.Globalization;
    using System.Windows.Markup;

    /// <summary>
    ///     Interaction logic for ProtocolView.xaml
    /// </summary>
    public partial class ProtocolView {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProtocolView" /> class.
        /// </summary>
        public ProtocolView() {
            this.InitializeComponent();
            this.DataContext = new ProtocolViewViewModel();
            // Makes bindings format numbers and dates with the user's culture instead of the WPF
            // default of en-US.
            this.Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
        }
    }
}
