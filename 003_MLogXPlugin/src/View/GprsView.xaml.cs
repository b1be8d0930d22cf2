/*
 * Code-behind of the GPRS page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class GprsView : UserControl
    {
        public GprsView()
        {
            InitializeComponent();
        }
    }
}
