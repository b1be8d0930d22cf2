/*
 * Shows a password either masked in a PasswordBox or in a TextBox, with a side button that reveals
 * it. PasswordText is the shared value: typing in the masked box copies its Password into
 * PasswordText, and that property's change callback writes outside changes back only when they
 * differ, so the two never echo each other. A left press on the button flips IsPasswordVisible and
 * moves focus and caret to the box now in use. The release flips it back unless
 * IsPasswordContiniouslyVisibible is set, which gives press-and-hold reveal. Dispose detaches the
 * button and focus handlers.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;


namespace BRADEZA.SolviMex.Controls.WPF
{
	/// <summary>
	/// Interaktionslogik für PasswordBoxCtrl.xaml
	/// </summary>
	public partial class AdvancedPasswordBox : UserControl, IDisposable
	{
		#region Properties

		#region PasswordVisible

		/// <summary>
		/// Backs IsPasswordVisible. False means the masked PasswordBox is the active box and true
		/// means the TextBox is; SwitchPasswortMasking is what flips it.
		/// </summary>
		private static readonly DependencyProperty PasswordVisibleProperty = DependencyProperty.Register("IsPasswordVisible", typeof(bool), typeof(AdvancedPasswordBox), new UIPropertyMetadata(false)); // => IsPasswordVisible


		/// <summary>
		/// When true, mouse-up on the reveal button no longer hides the password again, so each
		/// press toggles and the state holds until the next press.
		/// </summary>
		private static readonly DependencyProperty ShowPasswordContiniouslyProperty = DependencyProperty.Register("IsPasswordContiniouslyVisibible", typeof(bool), typeof(AdvancedPasswordBox), new UIPropertyMetadata(false));


		#endregion

		private static readonly DependencyProperty IsButtonAvailableProperty = DependencyProperty.Register("IsButtonAvailable", typeof(bool), typeof(AdvancedPasswordBox), new PropertyMetadata(true));

		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(AdvancedPasswordBox), new PropertyMetadata(false, OnIsReadOnlyChanged));


		// => TextBoxMaxLength - Spiegelt den Wert der Standard-Eigenschaft TextBox.MaxLength wider.
		private static readonly DependencyProperty MaxLengthProperty = DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(AdvancedPasswordBox), new FrameworkPropertyMetadata(100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		/// <summary>
		/// Defaults to the bullet character and binds two-way by default, like MaxLength.
		/// </summary>
		private static readonly DependencyProperty PasswordCharProperty = DependencyProperty.RegisterAttached("PasswordChar", typeof(char), typeof(AdvancedPasswordBox), new FrameworkPropertyMetadata('•', FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		/// <summary>
		/// Holds the password the control exposes and binds two-way by default;
		/// OnPasswordTextChanged pushes changes made from outside into the PasswordBox.
		/// </summary>
		private static readonly DependencyProperty PasswordTextProperty = DependencyProperty.Register("PasswordText", typeof(string), typeof(AdvancedPasswordBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordTextChanged));

		private static readonly DependencyProperty WatermarkTextProperty = DependencyProperty.Register("WatermarkText", typeof(string), typeof(AdvancedPasswordBox), null);
		/// <summary>
		/// The default is one gray brush created at registration, shared by every instance that
		/// does not set its own color.
		/// </summary>
		private static readonly DependencyProperty WatermarkColorProperty = DependencyProperty.Register("WatermarkColor", typeof(Brush), typeof(AdvancedPasswordBox), new PropertyMetadata(new SolidColorBrush(Colors.Gray)));

		#endregion

		#region Dispose

		private bool disposed;


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Handlers are removed only on an explicit Dispose call; the finalizer passes false and
		/// only sets the flag. Because of the disposed flag, repeated calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)

				{
					ButtonVisibility.PreviewMouseDown -= ButtonVisibility_MouseDown;
					ButtonVisibility.PreviewMouseUp -= ButtonVisibility_MouseUp;
					GotFocus -= UcPasswordBox_GotFocus;
				}

				disposed = true;
			}
		}

		#endregion Dispose

		public AdvancedPasswordBox()
		{
			// InitializeComponent must run first so that Content exists. The root content then
			// gets this control as DataContext, so bindings inside it resolve against properties
			// such as PasswordText and IsPasswordVisible.
			InitializeComponent();

			(Content as FrameworkElement).DataContext = this;
		}
		
		~AdvancedPasswordBox()
		{
			Dispose(false);
		}
		public bool IsPasswordVisible
		{
			get { return (bool)GetValue(PasswordVisibleProperty); }

			set { SetValue(PasswordVisibleProperty, value); }
		}

		public bool IsPasswordContiniouslyVisibible
		{
			get { return (bool)GetValue(ShowPasswordContiniouslyProperty); }

			set { SetValue(ShowPasswordContiniouslyProperty, value); }
		}

		public bool IsButtonAvailable
		{
			get { return (bool)GetValue(IsButtonAvailableProperty); }

			set { SetValue(IsButtonAvailableProperty, value); }
		}

		public bool IsReadOnly
		{
			get => (bool)this.GetValue(IsReadOnlyProperty);
			set => this.SetValue(IsReadOnlyProperty, value);
		}

		private static void OnIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}


		/// <summary>
		/// Focuses the active box and selects all its text: the masked box when IsPasswordVisible
		/// is false, otherwise the TextBox.
		/// </summary>
		public void SelectAll()
		{
			if (IsPasswordVisible == false)
			{
				MaskedTextBoxControl.Focus();
				MaskedTextBoxControl.SelectAll();
				return;
			}

			TextBoxControl.Focus();
			TextBoxControl.SelectAll();
		}


		/// <summary>
		/// Gets or sets the maximum length. => Maximale Länge des Passworts
		/// </summary>
		/// <value>The maximum length.</value>
		public int MaxLength
		{
			get { return (int)GetValue(MaxLengthProperty); }

			set { SetValue(MaxLengthProperty, value); }
		}

		/// <summary>
		/// Gets or sets the password char. => Zeichen für das Passwortfeld
		/// </summary>
		/// <value>The password char.</value>
		public char PasswordChar
		{
			get { return (char)GetValue(PasswordCharProperty); }

			set { SetValue(PasswordCharProperty, value); }
		}

		/// <summary>
		/// Gets or sets the password text. => Passwort-Text, der in der Box angezeigt wird
		/// </summary>
		/// <value>The password text.</value>
		public string PasswordText
		{
			get { return (string)GetValue(PasswordTextProperty); }

			set { SetValue(PasswordTextProperty, value); }
		}

		
		/// <summary>
		/// Gets or sets the watermark text. => Platzhaltertext für das Passwortfeld
		/// </summary>
		/// <value>The watermark text.</value>
		public string WatermarkText
		{
			get { return (string)GetValue(WatermarkTextProperty); }

			set { SetValue(WatermarkTextProperty, value); }
		}


		/// <summary>
		/// Gets or sets the watermark color. // => Farbe des Platzhaltertext im Passwortfeld
		/// </summary>
		/// <value>The watermark color.</value>
		public Brush WatermarkColor
		{
			get { return (Brush)GetValue(WatermarkColorProperty); }

			set { SetValue(WatermarkColorProperty, value); }
		}


		/// <summary>
		/// Flips visibility, then puts the caret at the end of the box now in use and makes that
		/// box the focused element within LayoutRoot. Example: with PasswordText "abc", start is 3,
		/// so the caret lands after the c; with null or empty text it stays at 0.
		/// </summary>
		private void SwitchPasswortMasking()
		{
			IsPasswordVisible = !IsPasswordVisible;

			if (IsPasswordVisible == true)
			{
				int start = 0;
				if (!string.IsNullOrEmpty(PasswordText))
				{
					start = PasswordText.Length;
				}

				SetSelection(TextBoxControl, start, start);
				FocusManager.SetFocusedElement(LayoutRoot, TextBoxControl);
			}
			else
			{
				int start = 0;
				if (!string.IsNullOrEmpty(PasswordText))
				{
					start = PasswordText.Length;
				}

				SetSelection(MaskedTextBoxControl, start, start);
				FocusManager.SetFocusedElement(LayoutRoot, MaskedTextBoxControl);
			}
		}

        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            // PasswordBox offers no public way to set a selection, so its non-public Select(start,
            // length) method is looked up and invoked by reflection.
            passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }

        private void SetSelection(TextBox textBox, int start, int length)
        {
            // Only the third argument is used, as the caret index; callers pass the text length
            // for it.
            textBox.CaretIndex = length;
        }

        #region Ereignishandler
        /// <summary>
        /// Sends focus that arrives on the control to the active inner box with the caret at the
        /// end. It repeats the steps of SwitchPasswortMasking but does not flip visibility.
        /// </summary>
        private void UcPasswordBox_GotFocus(object sender, RoutedEventArgs e)
		{
			if (IsPasswordVisible == true)
			{
				int start = 0;
				if (!string.IsNullOrEmpty(PasswordText))
				{
					start = PasswordText.Length;
				}

				SetSelection(TextBoxControl, start, start);
				FocusManager.SetFocusedElement(LayoutRoot, TextBoxControl);
			}
			else
			{
				int start = 0;
				if (!string.IsNullOrEmpty(PasswordText))
				{
					start = PasswordText.Length;
				}

				SetSelection(MaskedTextBoxControl, start, start);
				FocusManager.SetFocusedElement(LayoutRoot, MaskedTextBoxControl);
			}
		}
        #endregion

        #region Mouse Event
        private void ButtonVisibility_MouseDown(object sender, MouseButtonEventArgs e)
		{

			// A held right button cancels the toggle, so a left press made during a right-button
			// hold reveals nothing.
			if (e.RightButton == MouseButtonState.Pressed)
				return;


			if (e.LeftButton == MouseButtonState.Pressed)
			{
				if (e.RightButton == MouseButtonState.Pressed)
					return;

				SwitchPasswortMasking();
			}
		}


		private void ButtonVisibility_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// A left release while the right button is held is swallowed without toggling. This
			// matches the press that ButtonVisibility_MouseDown cancelled in the same situation.
			if (e.ChangedButton == MouseButton.Left && e.RightButton == MouseButtonState.Pressed)
			{
				e.Handled = true;
				return;
			}

			// In press-and-hold mode the release undoes the toggle made on press, which hides the
			// password again. In continuous mode only the press toggles.
			if (e.ChangedButton == MouseButton.Left && !IsPasswordContiniouslyVisibible)
			{
				SwitchPasswortMasking();
				e.Handled = true;
			}
		}
        #endregion Mouse Event

		
		/// <summary>
		/// The masked box and the visible box both show PasswordText: typing in either sets it.
		/// </summary>
		private void MaskedTextBoxControl_PasswordChanged(object sender, RoutedEventArgs e)
		{
			PasswordText = MaskedTextBoxControl.Password;
		}

		private static void OnPasswordTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var box = ((AdvancedPasswordBox)d).MaskedTextBoxControl;
			// Setting Password raises PasswordChanged, which writes PasswordText again. This
			// comparison stops that round trip when the box already holds the value, for example
			// right after the user typed it. A null new value is written as an empty string.
			if (box.Password != (string)e.NewValue)
			{
				box.Password = (string)e.NewValue ?? string.Empty;
			}
		}

		private void MaskedTextBoxControl_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Marks typed input as handled while IsReadOnly is true, so the PasswordBox does not
			// insert it.
			if (IsReadOnly)
			{
				e.Handled = true; // Unterdrückt die Texteingabe, wenn IsReadOnly true ist
			}
		}

		
	}
}
