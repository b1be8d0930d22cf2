/*
 * Code-behind of the system page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class SystemView : UserControl
    {
        public SystemView()
        {
            InitializeComponent();
        }
    }
}
