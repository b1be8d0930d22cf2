/*
 * Code-behind that only loads the settings window's XAML content.
 */
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Windows;

public partial class SettingsWindow : Window
{
	public SettingsWindow()
	{
		InitializeComponent();
	}
}
