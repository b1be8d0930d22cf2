namespace BRADEZA.SolviMex.Controls.WPF.Windows {
    using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
    /// <summary>
    ///     Interaction logic for MBusTelegramView.xaml
    /// </summary>
    public partial class MBusTelegramView : ApplicationWindowBase {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MBusTelegramView" /> class.
        /// </summary>
        public MBusTelegramView() {
            this.InitializeComponent();
            // The view model is created here, so each window gets its own port list and device
            // table.
            this.DataContext = new MBusTelegramViewViewModel();
            // Closing the window closes and releases its ports.
            this.Closing += (sender, e) => ((MBusTelegramViewViewModel)this.DataContext).WindowClosingCommand.DoExecute(null);
            // The selected meter becomes the one to export.
            this.mbusgrid.SelectionChanged += (sender, e) => ((MBusTelegramViewViewModel)this.DataContext).SelectedItemChangedCommand.DoExecute(null);
        }

        #endregion

    }
}
