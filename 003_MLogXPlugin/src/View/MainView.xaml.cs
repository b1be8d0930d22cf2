/*
 * Main view, created by MainContent with the shared MainViewModel.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
