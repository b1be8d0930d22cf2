/*
 * Shows the plugin's main view, giving it a new MainViewModel as its data context each time the
 * view is built.
 */
namespace Ml4c.View
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class MainView : UserControl
    {
        public MainView()
        {
            this.InitializeComponent();
            this.DataContext = new ViewModel.MainViewModel();
        }

        private void IPTextBox_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
