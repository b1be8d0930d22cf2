namespace BRADEZA.SolviMex.Controls.WPF.Dialogs
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Navigation;

    using BRADEZA.SolviMex.Core.HelperClasses;
    using BRADEZA.SolviMex.Controls.WPF.Game;

    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window, IDisposable
    {
        /// <summary>
        /// Has this class been disposed?
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutDialog"/> class.
        /// </summary>
        public AboutDialog()
        {
            this.InitializeComponent();

            // Bindings in the XAML resolve against this window, so Product, Version, Url and the
            // other properties here are the binding sources.
            this.DataContext = this;

            // PreviewKeyDown tunnels from the window down, so Escape closes the dialog even while
            // a child control has focus.
            this.PreviewKeyDown += this.HandleEsc;
            // Keyboard input starts on the close button as soon as the dialog opens.
            this.CloseAbout.Focus();
        }

        /// <summary>
        /// Gets Contact.
        /// </summary>
        public string Contact => ApplicationAssemblyInformtion.AssemblyWebsite;

        /// <summary>
        /// Gets Copyright.
        /// </summary>
        public string Copyright => ApplicationAssemblyInformtion.AssemblyCopyright;

        /// <summary>
        /// Gets Product.
        /// </summary>
        public string Product => ApplicationAssemblyInformtion.AssemblyProduct;

        /// <summary>
        /// Gets TradeMark.
        /// </summary>
        public string TradeMark => ApplicationAssemblyInformtion.AssemblyTrademark;

        /// <summary>
        /// Gets Url.
        /// </summary>
        public string Url => "http://" + this.Contact;

        /// <summary>
        /// Gets Version.
        /// </summary>
        public string Version => ApplicationAssemblyInformtion.ApplicationFileVersion;

        /// <summary>
        /// Gets CreationDate.
        /// </summary>
        public string CreationDate => File.GetLastWriteTime(Assembly.GetEntryAssembly().Location).ToShortDateString();

        /// <summary>
        /// Handles the Click event of the Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The handle esc.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Handles the RequestNavigate event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Navigation.RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // A URI string opens through the shell's default handler. Marking the request handled
            // keeps the Hyperlink from navigating on its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;

            // Shift is read when the link is handled, so a Shift-click opens the site and also a
            // SnakeGame window.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                SnakeGame sg = new SnakeGame();
                sg.Show();
            }
        }

        /// <summary>
        /// The finalizer of the <see cref="AboutDialog"/> class.
        /// </summary>
        ~AboutDialog()
        {
            // Passes false so the finalizer thread never touches controls or event handlers.
            this.Dispose(false);
        }

        /// <summary>
        /// Call this method to dispose of the <see cref="AboutDialog"/> class.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Nothing is left for the finalizer once managed cleanup has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        private void Dispose(bool disposing)
        {
            // This guard makes repeated calls harmless, since Window_Closing and an explicit
            // Dispose may both arrive here.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // This drops the references from controls and handlers back to this instance.
                // After this, bindings and Escape no longer work, so dispose only when closing.
                this.CompanyLogo = null;
                this.CloseAbout.Click -= this.Button_Click;
                this.PreviewKeyDown -= this.HandleEsc;
                this.CompanyURL.RequestNavigate -= this.Hyperlink_RequestNavigate;
                this.Closing -= this.Window_Closing;
                this.DataContext = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// Closing disposes the window, so an instance can be shown only once.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Dispose();
        }

    }
}
