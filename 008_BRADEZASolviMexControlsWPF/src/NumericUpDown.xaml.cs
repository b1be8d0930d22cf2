/*
 * Implements a WPF numeric spin box: a text box holds a double Value kept between Minimum and
 * Maximum, and buttons and the arrow and page keys add or subtract Step or BigStep. Typed
 * characters are checked against a regex before they reach the text. Each text change that parses
 * as a number is written into Value, clamped, and announced as ValueChanged. Value changes flow
 * back into the text through a property-changed callback or, once Decimation is set, through a
 * converter binding. Dispose detaches the handlers wired to the inner text box and buttons.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BRADEZA.SolviMex.Controls.Converter;

namespace BRADEZA.SolviMex.Controls.WPF
{
	/// <summary>
	/// Interaction logic for NumericUpDown.xaml
	/// </summary>
	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(NumericUpDown), "NumericUpDown.bmp")]
	public partial class NumericUpDown : UserControl, IDisposable
	{
		#region constructor & destructor
		#region Dispose
		/// <summary>
		/// Makes handler detachment happen once; later Dispose calls find it set and do nothing.
		/// </summary>
		private bool disposed;    // Flag: Has Dispose already been called?

		// Public implementation of Dispose pattern callable by consumers.
		public void Dispose()
		{
			Dispose(true);
			// The detachment is already done, so the finalizer is not needed afterwards.
			GC.SuppressFinalize(this);
		}

		// Protected implementation of Dispose pattern.
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				if (!this.disposed)
				{
					this.tbValue.PreviewTextInput -= this.tbvalue_PreviewTextInput;
					this.tbValue.TextChanged -= this.tbvalue_TextChanged;
					this.btnDown.Click -= this.btnDown_Click;
					this.btnUp.Click -= this.btnUp_Click;
					this.disposed = true;
				}
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		#endregion
		~NumericUpDown()
		{
			this.Dispose(false);
		}
		#endregion


		/// <summary>
		/// Accepts an optional leading minus, then digits or commas, an optional single dot and
		/// more digits. For example, "-1,234.5" matches, while "1.2.3", "." and a lone "-" fail
		/// because at least one digit or comma must come first.
		/// </summary>
		private readonly Regex _numMatch = new Regex(@"^-?[\d,]+\.?\d*$");

		#region コンストラクタ
		public NumericUpDown()
		{
			// InitializeComponent must run first so that Content and the named parts exist before
			// the data context is set; bindings inside the content then resolve against this
			// control.
			this.InitializeComponent();
			(this.Content as FrameworkElement).DataContext = this;
		}
		#endregion

		#region フィールド
		private void ResetText(TextBox tb)
		{
			try
			{
				// Uses Minimum only when it is above zero. For example, Minimum 5 gives "5" and
				// Minimum -3 gives "0".
				tb.Text = 0 < this.Minimum ? this.Minimum.ToString() : "0";
				tb.SelectAll();
			}
			catch (Exception)
			{
				// 何もしない
			}
		}
		#endregion

		#region イベントハンドラ
		private void tbvalue_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			try
			{
				var tb = (TextBox)sender;
				// Builds the text as it would read with the typed characters inserted at the
				// caret.
				var input = tb.Text.Insert(tb.CaretIndex, e.Text);
				// Setting Handled cancels the keystroke when the result is not a number pattern.
				// For example, "12" followed by "a" is blocked.
				e.Handled = !this._numMatch.IsMatch(input, 0);
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		private void tbvalue_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				//値のセット
				var tb = (TextBox)sender;
				// Text that does not parse, such as an emptied box, leaves Value as it was, but
				// ValueChanged is still raised below. Writing Value rewrites the text and
				// re-enters this handler. With Maximum 100, typing "150" sets Value to 150, then
				// to 100. The nested pass sees the value already in range, and an unchanged value
				// raises no further callback, so the recursion stops.
				if (double.TryParse(tb.Text, out var decimalValue))
				{
					this.Value = decimalValue;
					if (this.Value < this.Minimum)
					{
						this.Value = this.Minimum;
					}
					if (this.Value > this.Maximum)
					{
						this.Value = this.Maximum;
					}
				}
				this.RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		#region ボタン
		private void btnUp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The check uses the value before the step. For example, with Value 99, Step 5 and
				// Maximum 100, Value becomes 104, and the resulting text update passes through
				// tbvalue_TextChanged, which clamps it to 100.
				if (this.Value < this.Maximum)
				{
					this.Value += this.Step;
					// Raised only when a step was applied, not when Value is already at Maximum.
					this.RaiseEvent(new RoutedEventArgs(IncreaseClickedEvent));
				}
				// Runs even at the limit, so a click always returns focus to the number.
				this.SelectTbValue();
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		private void btnDown_Click(object sender, RoutedEventArgs e)
		{
			try
			{

				// Mirrors the up button: the check uses the value before subtracting.
				if (this.Value > this.Minimum)
				{
					this.Value -= this.Step;
					this.RaiseEvent(new RoutedEventArgs(DecreaseClickedEvent));
				}
				this.SelectTbValue();
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		private void SelectTbValue()
		{
			// The text is selected before focusing, so the next keystroke replaces the whole
			// number.
			this.tbValue.SelectAll();
			this.tbValue.Focus();
		}
		#endregion
		#endregion

		#region DependencyProperty & values

		/// <summary>
		/// Registered without a callback, so changes to it trigger nothing in this class.
		/// </summary>
		private static readonly DependencyProperty ReadOnlyProperty =
			DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericUpDown),
				new PropertyMetadata(false));

		#region 値
		/// <summary>
		/// 読み取り専用
		/// </summary>
		public bool IsReadOnly
		{
			get => (bool)this.GetValue(ReadOnlyProperty);
			set => this.SetValue(ReadOnlyProperty, value);
		}

		/// <summary>
		/// The callback pushes every new Value into the text box.
		/// </summary>
		private static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDown),
				new PropertyMetadata(0.0d, OnSomeValuePropertyChanged));

		/// <summary>
		/// 現在の値
		/// </summary> 
		public double Value
		{
			get => (double)this.GetValue(ValueProperty);
			set => this.SetValue(ValueProperty, value);
		}

		/// <summary>
		/// Writes the default ToString form of the new value. Setting Text raises TextChanged, so
		/// each Value change also runs the parse-and-clamp handler and raises ValueChanged.
		/// </summary>
		private static void OnSomeValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				((NumericUpDown)target).tbValue.Text = e.NewValue.ToString();
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		#endregion
		#region 最大値、最小値

		/// <summary>
		/// No coercion is registered, so Value is kept within Maximum and Minimum only by
		/// tbvalue_TextChanged.
		/// </summary>
		private static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDown),
				new UIPropertyMetadata(100.0d));

		/// <summary>
		/// 最大値
		/// </summary>
		public double Maximum
		{
			get => (double)this.GetValue(MaximumProperty);
			set => this.SetValue(MaximumProperty, value);

		}

		private static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDown),
				new UIPropertyMetadata(0.0d));

		/// <summary>
		/// 最小値
		/// </summary>
		public double Minimum
		{
			get => (double)this.GetValue(MinimumProperty);
			set => this.SetValue(MinimumProperty, value);
		}
		#endregion
		#region 小数


		/// <summary>
		/// 小数
		/// </summary>
		public uint Decimation
		{
			get => (uint)this.GetValue(DecimationProperty);
			set => this.SetValue(DecimationProperty, value);
		}

		/// <summary>
		/// 小数桁数
		/// </summary>
		public static readonly DependencyProperty DecimationProperty =
			DependencyProperty.Register("Decimation", typeof(uint), typeof(NumericUpDown),
			new UIPropertyMetadata(0u, DecimationCallback));

		/// <summary>
		/// 小数点の変更
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void DecimationCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				//カウンターに小数点をセットする
				var nud = (NumericUpDown)d;
				// Replaces the text box's Text with a binding to Value through
				// DecimationConverter, using the new digit count as its parameter.
				nud.SetDecimationBinding(System.Convert.ToUInt32(e.NewValue));
				// 一度値を変化させ、カンマを付ける
				var value = nud.Value;
				// A dependency property notifies only on a real change, so setting the same value
				// would not refresh the text. For example, Value 5 goes to 6 and back to 5,
				// forcing the new binding to format it.
				nud.Value = value + 1;
				nud.Value = value;
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		private void SetDecimationBinding(uint decimation)
		{
			try
			{
				// The binding has no source, so it resolves "Value" against the inherited data
				// context, which the constructor set to this control. PropertyChanged pushes each
				// edit back to Value immediately.
				var binding = new Binding(ValueProperty.Name)
				{
					Converter = new DecimationConverter(),
					UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
					ConverterParameter = decimation
				};
				// Reports exceptions thrown while writing the text back to Value as validation
				// errors on the text box.
				binding.ValidationRules.Add(new ExceptionValidationRule());
				this.tbValue.SetBinding(TextBox.TextProperty, binding);
			}
			catch (Exception)
			{
				// 何もしない
			}
		}

		#endregion
		#region 数値部変化量
		/// <summary>
		/// 数値部変化量
		/// </summary>
		public static readonly DependencyProperty StepProperty =
			DependencyProperty.Register("Step", typeof(double), typeof(NumericUpDown),
				new UIPropertyMetadata(1.0d));

		/// <summary>
		/// 数値部変化量
		/// </summary>
		public double Step
		{
			// Used by the buttons and the Up and Down arrow keys.
			get => (double)this.GetValue(StepProperty);
			set => this.SetValue(StepProperty, value);
		}

		/// <summary>
		/// 大変化量
		/// </summary>
		public static readonly DependencyProperty BigStepProperty =
			DependencyProperty.Register("BigStep", typeof(double), typeof(NumericUpDown),
				new UIPropertyMetadata(10.0d));

		/// <summary>
		/// 大変化量
		/// </summary>
		public double BigStep
		{
			// Used only by PageUp and PageDown.
			get => (double)this.GetValue(BigStepProperty);
			set => this.SetValue(BigStepProperty, value);
		}
		#endregion
		#region ボタンの表示／非表示

		/// <summary>
		/// ボタンの表示／非表示
		/// </summary>
		public static readonly DependencyProperty ShowButtonProperty =
			DependencyProperty.Register("ShowButtons", typeof(bool), typeof(NumericUpDown),
				new FrameworkPropertyMetadata(true));

		/// <summary>
		/// ボタンの表示／非表示
		/// </summary>
		public bool ShowButtons
		{
			get => (bool)this.GetValue(ShowButtonProperty);
			set => this.SetValue(ShowButtonProperty, value);
		}
		#endregion
		#region 文字列
		/// <summary>
		/// 単位
		/// </summary>
		public string Unit
		{
			// Defaults to null.
			get => (string)this.GetValue(UnitProperty);
			set => this.SetValue(UnitProperty, value);
		}

		/// <summary>
		/// 単位の表示
		/// </summary>
		public static readonly DependencyProperty UnitProperty =
		DependencyProperty.Register("Unit",
			typeof(string),
			typeof(NumericUpDown),
			new UIPropertyMetadata(null));
		#endregion
		#endregion

		#region 値変更イベント
		/// <summary>
		/// 値変更イベント
		/// </summary>
		public event RoutedEventHandler ValueChanged
		{
			// ValueChanged bubbles, so an ancestor element can handle it too.
			add => this.AddHandler(ValueChangedEvent, value);
			remove => this.RemoveHandler(ValueChangedEvent, value);
		}

		/// <summary>
		/// 値変更⇒▲（▶）クリック⇒値変更
		/// 値変更⇒▼（◀）クリック⇒値変更
		/// </summary>
		private static readonly RoutedEvent ValueChangedEvent =
		EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
					typeof(RoutedEventHandler), typeof(NumericUpDown));
		#endregion
		#region Clicked EventHandler（押したか/否か）
		/// <summary>
		/// 値変更⇒▲（▶）クリック⇒値変更 Event
		/// </summary>
		public event RoutedEventHandler IncreaseClicked
		{
			add => this.AddHandler(IncreaseClickedEvent, value);
			remove => this.RemoveHandler(IncreaseClickedEvent, value);
		}

		/// <summary>
		/// 値変更⇒▲（▶）クリック
		/// </summary>
		private static readonly RoutedEvent IncreaseClickedEvent =
		EventManager.RegisterRoutedEvent("IncreaseClicked", RoutingStrategy.Bubble,
					typeof(RoutedEventHandler), typeof(NumericUpDown));

		/// <summary>
		/// 値変更⇒▼（◀）クリック⇒値変更Event
		/// </summary>
		public event RoutedEventHandler DecreaseClicked
		{
			add => this.AddHandler(DecreaseClickedEvent, value);
			remove => this.RemoveHandler(DecreaseClickedEvent, value);
		}

		/// <summary>
		/// 値変更⇒▼（◀）クリック
		/// </summary>
		private static readonly RoutedEvent DecreaseClickedEvent =
		EventManager.RegisterRoutedEvent("DecreaseClicked", RoutingStrategy.Bubble,
					typeof(RoutedEventHandler), typeof(NumericUpDown));
		#endregion
		#region キー操作
		//使いやさい操作ができるキーを設定。
		private void tbValue_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// The else-if chain applies at most one step per key press. Limits are checked
				// before stepping, as with the buttons, and e.Handled is left false so the key
				// still reaches the text box.
				if (e.IsDown && e.Key == Key.Up && this.Value < this.Maximum)
				{
					this.Value = this.Value + this.Step;
					this.RaiseEvent(new RoutedEventArgs(NumericUpDown.IncreaseClickedEvent));
				}
				else if (e.IsDown && e.Key == Key.Down && this.Value > this.Minimum)
				{
					this.Value = this.Value - this.Step;
					this.RaiseEvent(new RoutedEventArgs(NumericUpDown.DecreaseClickedEvent));
				}
				else if (e.IsDown && e.Key == Key.PageUp && this.Value < this.Maximum)
				{
					this.Value = this.Value + this.BigStep;
					this.RaiseEvent(new RoutedEventArgs(NumericUpDown.IncreaseClickedEvent));
				}
				else if (e.IsDown && e.Key == Key.PageDown && this.Value > this.Minimum)
				{
					this.Value = this.Value - BigStep;
					this.RaiseEvent(new RoutedEventArgs(NumericUpDown.DecreaseClickedEvent));
				}


			}
			catch (Exception)
			{
				// 何もしない
			}
		}
		#endregion
		#region  単位クリック

		/// <summary>
		/// Marking the event handled keeps the mouse-down from going further, so clicking the unit
		/// moves the caret to the end of the number.
		/// </summary>
		private void tbUnit_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				this.SetCursor();
				e.Handled = true;
			}
			catch (Exception)
			{
				// 何もしない
			}

		}

		private void SetCursor()
		{
			try
			{
				// Puts the caret after the last character so typing appends to the number.
				this.tbValue.CaretIndex = this.tbValue.Text.Length;
				this.tbValue.Focus();
			}
			catch (Exception)
			{
				// 何もしない
			}
		}


		#endregion
	}
}
