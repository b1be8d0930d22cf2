/*
 * Code-behind for a color picker whose chosen color is exposed as a Brush dependency property for
 * binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BRADEZA.SolviMex.Controls.WPF
{
	/// <summary>
	/// Interaction logic for SimpleColorPicker.xaml
	/// </summary>
	public partial class SimpleColorPicker : UserControl
	{

		#region DependencyProperty					

		public System.Windows.Media.Brush SelectedColor
		{
			get
			{
				return (System.Windows.Media.Brush)GetValue(SelectedColorProperty);
			}

			set
			{
				SetValue(SelectedColorProperty, value);
			}
		}

		public SimpleColorPicker()
		{
			InitializeComponent();
			
		}

		/// <summary>
		/// The cast picks the UIPropertyMetadata overload that takes a callback rather than a
		/// default value, so the default is null and setting the property runs no code here.
		/// </summary>
		public static readonly DependencyProperty SelectedColorProperty =
			DependencyProperty.Register("SelectedColor", typeof(System.Windows.Media.Brush), typeof(SimpleColorPicker),
										 new UIPropertyMetadata((PropertyChangedCallback)null));
		#endregion

	}
}
