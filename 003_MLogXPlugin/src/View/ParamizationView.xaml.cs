/*
 * Code-behind of the production page; InitializeComponent loads its XAML.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class ParamizationView : UserControl
    {
        public ParamizationView()
        {
            InitializeComponent();
        }
    }
}
