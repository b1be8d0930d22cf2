/*
 * Code-behind that loads the window's XAML-defined content and binds it to a new
 * GpsSnifferViewModel.
 */
using System.Windows;
using BRADEZA.SolviMex.Controls.WPF.Windows.GpsSniffer;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    /// <summary>
    /// Interaction logic for GpsSnifferView.xaml
    /// </summary>
    public partial class GpsSnifferView : Window
    {
        public GpsSnifferView()
        {
            InitializeComponent();
            // Each window creates its own view model, so open windows share no state through it.
            DataContext = new GpsSnifferViewModel();
        }
    }
}
