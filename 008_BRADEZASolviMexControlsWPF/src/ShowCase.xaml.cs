/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF
{
	public partial class ShowCase : UserControl
	{
		public ShowCase()
		{
			InitializeComponent();
		}
	}
}
