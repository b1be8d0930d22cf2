/*
 * Code-behind of the M-Bus page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class MbusView : UserControl
    {
        public MbusView()
        {
            InitializeComponent();
        }
    }
}
