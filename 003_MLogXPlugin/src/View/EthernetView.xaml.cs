/*
 * Code-behind of the Ethernet page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class EthernetView : UserControl
    {
        public EthernetView()
        {
            InitializeComponent();
        }
    }
}
