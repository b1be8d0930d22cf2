/*
 * Options view, created by GetSettingsControl with an OptionViewModel.
 */
using System.Windows.Controls;

namespace MLogXPlugin.View
{
    public partial class OptionView : UserControl
    {
        public OptionView()
        {
            InitializeComponent();
        }
    }
}
