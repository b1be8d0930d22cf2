/*
 * Code-behind of the log book page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class LogBookView : UserControl
    {
        public LogBookView()
        {
            InitializeComponent();
        }
    }
}
