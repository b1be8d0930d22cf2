using System.Windows;

namespace XTool.View
{
    /// <summary>
    /// The main window: the program's menu with that of the plug-in shown, the plug-in's view and the state of the
    /// device tasks (DataContext: MainWindowViewModel).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
