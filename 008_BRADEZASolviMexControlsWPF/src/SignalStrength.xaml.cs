/*
 * Turns signal readings into a bar level from 0 to 5 and a formatted text, and exposes both to the
 * XAML bindings through INotifyPropertyChanged. A reading arrives either as a dBm value (DbmValue)
 * or as a raw 1–31 strength (SignalStrengthValue). Dependency property callbacks do the
 * conversion, reading MinDbmValue and MaxDbmValue as they stand at that moment. An optional limit
 * line places marker elements in grid columns derived from LimitDbmValue. The call toggle and
 * auto-call checkbox report through the bubbling CallButtonClick and CheckBoxStateChanged routed
 * events, and hover changes go out as plain CLR events.
 */
using BRADEZA.SolviMex.Core.ResourceAccess;
using BRADEZA.SolviMex.Protocols.IC_G2.Interpreter;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BRADEZA.SolviMex.Controls.WPF
{
	public partial class SignalStrength : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Created in the constructor; FormatFieldStrength reads the unit and not-detected strings
		/// through it.
		/// </summary>
		ResourceHandler rm;
		/// <summary>
		/// Backing fields for the bound text and bar level; change them only through their setters
		/// so PropertyChanged is raised.
		/// </summary>
		string signalStrengthText;
		short signalStrengthVisualization;



		/// <summary>
		/// Plain CLR hover events; MouseLeaveControlEvent is shared by the call button and the
		/// checkbox.
		/// </summary>
		public event RoutedEventHandler MouseEnterButtonEvent;
		public event RoutedEventHandler MouseEnterCheckBoxEvent;
		public event RoutedEventHandler MouseLeaveControlEvent;


		public SignalStrength()
		{
			InitializeComponent();
			ShowLimitLine = false;

			// Setting the content's DataContext to this control lets the inner XAML bind directly
			// to SignalStrengthText, SignalStrengthVisualization and the dependency properties.
			rm = new ResourceHandler(typeof(SignalStrength), "BRADEZA.SolviMex.Controls.WPF.Controls.Resources", true, "");
			(Content as FrameworkElement).DataContext = this;
		}

		private void ButtonCall_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as ToggleButton;
			// With auto-call off, the toggle pops back up at once and acts like a push button;
			// with auto-call on, it stays pressed, and AutoCall_Unchecked relies on that. A null
			// IsChecked does not count as off.
			if (AutoCall.IsChecked == false)
			{
				button.IsChecked = false;
			}

			// Raised on every click, whether the toggle ends up pressed or not.
			OnCallButtonClick();
		}

		public String BarMargin
		{
			get
			{
				return (String)GetValue(BarMarginProperty);
			}

			set
			{
				SetValue(BarMarginProperty, value);
			}
		}

		public static readonly DependencyProperty BarMarginProperty = DependencyProperty.RegisterAttached
		(
			"BarMargin",
			typeof(String),
			typeof(SignalStrength),
			new UIPropertyMetadata("0,0,0,0")
		);

		public Thickness BarBorderThickness
		{
			get
			{
				return (Thickness)GetValue(BarBorderThicknessProperty);
			}

			set
			{
				SetValue(BarBorderThicknessProperty, value);
			}
		}

		public static readonly DependencyProperty BarBorderThicknessProperty = DependencyProperty.RegisterAttached
		(
			"BarBorderThickness",
			typeof(Thickness),
			typeof(SignalStrength),
			new UIPropertyMetadata(new Thickness(1))
		);


		public int SignalStrengthValue
		{
			get
			{
				return (int)GetValue(SignalStrengthValueProperty);
			}

			set
			{
				SetValue(SignalStrengthValueProperty, value);
			}
		}

		/// <summary>
		/// The default of 100 lies outside 1–31, and a default never runs the callback, so bars and
		/// text stay unset until a value is assigned.
		/// </summary>
		public static readonly DependencyProperty SignalStrengthValueProperty = DependencyProperty.RegisterAttached
		(
			"SignalStrengthValue",
			typeof(int),
			typeof(SignalStrength),
			new UIPropertyMetadata(100, new PropertyChangedCallback(OnSignalStrengthValuePropertyChanged))
		);


		public int DbmValue
		{
			get
			{
				return (int)GetValue(DbmValueProperty);
			}

			set
			{
				SetValue(DbmValueProperty, value);
			}
		}

		/// <summary>
		/// DbmValue and LimitDbmValue share DbmValueChanged, which branches on the property name.
		/// </summary>
		public static readonly DependencyProperty DbmValueProperty = DependencyProperty.RegisterAttached
		(
			"DbmValue",
			typeof(int),
			typeof(SignalStrength),
			new UIPropertyMetadata(100, new PropertyChangedCallback(DbmValueChanged))
		);

		public int LimitDbmValue
		{
			get
			{
				return (int)GetValue(LimitDbmValueProperty);
			}

			set
			{
				SetValue(LimitDbmValueProperty, value);
			}
		}

		public static readonly DependencyProperty LimitDbmValueProperty = DependencyProperty.RegisterAttached
		(
			"LimitDbmValue",
			typeof(int),
			typeof(SignalStrength),
			new UIPropertyMetadata(100, new PropertyChangedCallback(DbmValueChanged))
		);

		public int MaxDbmValue
		{
			get
			{
				return (int)GetValue(MaxDbmValueProperty);
			}

			set
			{
				SetValue(MaxDbmValueProperty, value);
			}
		}

		/// <summary>
		/// Min and Max have no change callback, so changing them affects only later conversions,
		/// not the bars or text already shown.
		/// </summary>
		public static readonly DependencyProperty MaxDbmValueProperty = DependencyProperty.RegisterAttached
		(
			"MaxDbmValue",
			typeof(int),
			typeof(SignalStrength),
			new UIPropertyMetadata(-51)
		);

		public int MinDbmValue
		{
			get
			{
				return (int)GetValue(MinDbmValueProperty);
			}

			set
			{
				SetValue(MinDbmValueProperty, value);
			}
		}

		public static readonly DependencyProperty MinDbmValueProperty = DependencyProperty.RegisterAttached
		(
			"MinDbmValue",
			typeof(int),
			typeof(SignalStrength),
			new UIPropertyMetadata(-113)
		);

		static void DbmValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			SignalStrength sc = target as SignalStrength;
			short val;
			// Values arrive as int; anything outside the short range fails TryParse and the change
			// is ignored.
			if (e.NewValue != null && short.TryParse(e.NewValue.ToString(), out val))
			{
				short valueBar = sc.ssCalcSignalVisualization(val, sc.MinDbmValue, sc.MaxDbmValue);
				// Limit changes move the markers only while ShowLimitLine is true; otherwise they
				// are dropped until OnShowLimitChange replays them.
				if (e.Property.Name == nameof(LimitDbmValue) && sc.ShowLimitLine)
				{
					// Marker columns follow the limit's bar level: level 4 (limit -80 with default
					// bounds) puts the positive text and line in column 3 and the negative text in
					// column 2.
					int min = valueBar - 1;
					if (min > -1)
					{
						sc.poritiveText.Visibility = Visibility.Visible;
						sc.poritiveText.SetValue(Grid.ColumnProperty, min);
					}
					else
					{
						// Level 0 (limit at or below MinDbmValue) hides the positive text and
						// parks the line in column 5, so the negative text goes to column 4.
						min = 5;
						sc.poritiveText.Visibility = Visibility.Hidden;
					}
					sc.Limitline.SetValue(Grid.ColumnProperty, min);

					int max = min - 1;
					// Level 1 gives min 0 and max -1, so the negative text is hidden and clamped
					// to column 0.
					if (max < 0)
					{
						max = 0;
						sc.negativeText.Visibility = Visibility.Hidden;
					}
					else
					{
						sc.negativeText.Visibility = Visibility.Visible;
					}
					sc.negativeText.SetValue(Grid.ColumnProperty, max);
				}
				else if (e.Property.Name != nameof(LimitDbmValue))
				{
					// Only a DbmValue change updates the bars and text; the text shows the dBm
					// value itself.
					sc.SignalStrengthVisualization = valueBar;
					sc.SignalStrengthText = sc.FormatFieldStrength(val);
				}
			}
		}


		static void OnSignalStrengthValuePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			SignalStrength sc = target as SignalStrength;
			short val;
			if (e.NewValue != null && short.TryParse(e.NewValue.ToString(), out val))
			{
				// Raw values use a fixed 1–31 range. For example, 13 lands in band (12,18] and
				// shows 3 bars.
				sc.SignalStrengthVisualization = sc.CalcSignalVisualization(val, 1, 31);

				// The interpreter's result is cast to short before it is formatted against the dBm
				// bounds.
				int result = Icg2Interpreter.CalculateFieldStrength(val);
				sc.SignalStrengthText = sc.FormatFieldStrength((short)result);
			}
		}


		public string SignalStrengthText
		{
			get
			{
				return signalStrengthText;
			}

			set
			{
				// Notifies on every assignment, even when the value is unchanged.
				signalStrengthText = value;
				OnPropertyChanged("SignalStrengthText");
			}
		}

		public short SignalStrengthVisualization
		{
			get
			{
				return signalStrengthVisualization;
			}

			set
			{
				signalStrengthVisualization = value;
				OnPropertyChanged("SignalStrengthVisualization");
			}
		}


		public bool CallButtonVisible
		{
			get { return (bool)GetValue(CallButtonVisibleProperty); }
			set { SetValue(CallButtonVisibleProperty, value); }
		}

		public static readonly DependencyProperty CallButtonVisibleProperty = DependencyProperty.RegisterAttached
		(
			"CallButtonVisible",
			typeof(bool),
			typeof(SignalStrength),
			new UIPropertyMetadata(true)
		);


		public bool CallScanContinuously
		{
			get { return (bool)GetValue(CallScanContinuouslyProperty); }
			set { SetValue(CallScanContinuouslyProperty, value); }
		}

		/// <summary>
		/// Changed runs on every change of this flag but raises CheckBoxStateChanged only when it
		/// becomes false.
		/// </summary>
		public static readonly DependencyProperty CallScanContinuouslyProperty = DependencyProperty.RegisterAttached
		(
			"CallScanContinuously",
			typeof(bool),
			typeof(SignalStrength),
			new UIPropertyMetadata(false, Changed)
		);


		public bool AutoScanVisible
		{
			get { return (bool)GetValue(AutoScanVisibleProperty); }
			set { SetValue(AutoScanVisibleProperty, value); }
		}

		public static readonly DependencyProperty AutoScanVisibleProperty = DependencyProperty.RegisterAttached
		(
			"AutoScanVisible",
			typeof(bool),
			typeof(SignalStrength),
			new UIPropertyMetadata(false)
		);

		public bool ShowLimitLine
		{
			get { return (bool)GetValue(ShowLimitLineProperty); }
			set { SetValue(ShowLimitLineProperty, value); }
		}


		public static readonly DependencyProperty ShowLimitLineProperty = DependencyProperty.RegisterAttached
		(
			"ShowLimitLine",
			typeof(bool),
			typeof(SignalStrength),
			new UIPropertyMetadata(false, new PropertyChangedCallback(OnShowLimitChange))
		);

		/// <summary>
		/// Replays the current limit through DbmValueChanged, which reads only Property and
		/// NewValue, so old and new can both be the current limit. When ShowLimitLine is turned off
		/// the replay does nothing, and the markers keep their last columns and visibility.
		/// </summary>
		static void OnShowLimitChange(DependencyObject target, DependencyPropertyChangedEventArgs e)
		{
			SignalStrength sc = target as SignalStrength;
			DbmValueChanged(sc, new DependencyPropertyChangedEventArgs(LimitDbmValueProperty, sc.LimitDbmValue, sc.LimitDbmValue));
		}

		static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SignalStrength con = d as SignalStrength;

			if (!((bool)e.NewValue))
			{
				con.OnCheckBoxStateChanged();

			}
		}

		/// <summary>
		/// Both routed events bubble; the fields ending in EventHandler hold RoutedEvent
		/// identifiers, not delegates.
		/// </summary>
		public static readonly RoutedEvent CallButtonClickEventHandler =
			EventManager.RegisterRoutedEvent("CallButtonClick", RoutingStrategy.Bubble,
				typeof(RoutedEventHandler), typeof(SignalStrength));

		public event RoutedEventHandler CallButtonClick
		{
			add { AddHandler(CallButtonClickEventHandler, value); }
			remove { RemoveHandler(CallButtonClickEventHandler, value); }
		}

		private void OnCallButtonClick()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(SignalStrength.CallButtonClickEventHandler);
			RaiseEvent(newEventArgs);
		}

		public static readonly RoutedEvent CheckBoxStateChangedEventHandler =
			EventManager.RegisterRoutedEvent("CheckBoxStateChanged", RoutingStrategy.Bubble,
				typeof(RoutedEventHandler), typeof(SignalStrength));

		public event RoutedEventHandler CheckBoxStateChanged
		{
			add { AddHandler(CheckBoxStateChangedEventHandler, value); }
			remove { RemoveHandler(CheckBoxStateChangedEventHandler, value); }
		}


		private void OnCheckBoxStateChanged()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(SignalStrength.CheckBoxStateChangedEventHandler);
			RaiseEvent(newEventArgs);
		}

		/// <summary>
		/// Bands are measured from 0, not from min, and are (max-min)/5 wide using integer
		/// division. With 1–31 the width is 6: (0,6] gives 1 and (24,30] gives 5. The value 31
		/// falls in the sixth band and is capped at 5. Anything outside min..max gives 0.
		/// </summary>
		short CalcSignalVisualization(short signalStrength, int min, int max)
		{
			if (signalStrength > max || signalStrength < min)
				return 0;

			double boundary = (max - min) / 5;
			for (short i = 1; i <= 6; i++)
			{
				if (signalStrength > (boundary * (i - 1)) && signalStrength <= (boundary * i))
				{
					if (i == 6)
						return (short)(i - 1);
					else
						return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// First maps the dBm value onto a 0–100 scale, then splits that scale into five bands.
		/// </summary>
		short ssCalcSignalVisualization(short signalStrength, int min, int max)
		{
			short tmpVal = 0;
			if (signalStrength <= min)
			{
				tmpVal = 0;
			}
			else if (signalStrength >= max)
			{
				tmpVal = 100;
			}
			else
			{
				// Inside the range the mapping is 2*(dBm+100), whatever min and max are: -80 gives
				// 40, and anything at or below -100 gives 0 or less, which ends as level 0.
				tmpVal = (short)(2 * (signalStrength + 100));
			}

			// With the default bounds, |-51 - -113| = 62 divides to 12 by integer division, giving
			// bands (0,12] up to (48,60]; 40 falls in (36,48], which is level 4.
			double boundary = Math.Abs(max - min) / 5;


			// Anything above the top band, including the 100 used for values at or above max, is
			// level 5.
			if (tmpVal > boundary * 5)
				return 5;

			for (short i = 1; i <= 6; i++)
			{
				if (tmpVal > (boundary * (i - 1)) && tmpVal <= (boundary * i))
				{
					if (i == 6)
						return (short)(i - 1);
					else
						return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Prints the input value, adding "&lt;=" at or below MinDbmValue and "&gt;=" at or above
		/// MaxDbmValue. With the defaults, -120 gives "&lt;= -120" and -70 gives "-70", each
		/// followed by the unit string.
		/// </summary>
		string FormatFieldStrength(short dbm)
		{
			if (dbm <= MinDbmValue)
			{
				return $"<= {dbm} {rm.GetString("SignalStrengthControl_FieldStrength_Unit")}";
			}
			else if (dbm > MinDbmValue && dbm < MaxDbmValue)
			{
				return $"{dbm} {rm.GetString("SignalStrengthControl_FieldStrength_Unit")}";
			}
			else if (dbm >= MaxDbmValue)
			{
				return $">= {dbm} {rm.GetString("SignalStrengthControl_FieldStrength_Unit")}";
			}
			else
			{
				return rm.GetString("SignalStrengthControl_FieldStrength_NotDetect");
			}
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy keeps a handler removed between the null check and the call from
			// causing a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		private void ButtonCall_MouseEnter(object sender, MouseEventArgs e)
		{
			// The sender is this control, not the inner button, and the RoutedEventArgs carries no
			// RoutedEvent.
			if (MouseEnterButtonEvent != null)
			{
				MouseEnterButtonEvent(this, new RoutedEventArgs());
			}
		}

		private void CheckBox_MouseEnter(object sender, MouseEventArgs e)
		{
			if (MouseEnterCheckBoxEvent != null)
			{
				MouseEnterCheckBoxEvent(this, new RoutedEventArgs());
			}
		}

		private void CheckBox_MouseLeave(object sender, MouseEventArgs e)
		{
			if (this.MouseLeaveControlEvent != null)
			{
				this.MouseLeaveControlEvent(this, new RoutedEventArgs());
			}
		}

		private void ButtonCall_MouseLeave(object sender, MouseEventArgs e)
		{
			if (this.MouseLeaveControlEvent != null)
			{
				this.MouseLeaveControlEvent(this, new RoutedEventArgs());
			}
		}

		private void AutoCall_Unchecked(object sender, RoutedEventArgs e)
		{
			// When auto-call is switched off while the call toggle is still pressed, continuous
			// scanning is cleared first, raising CheckBoxStateChanged if it was true.
			// CallButtonClick follows, so listeners see the mode change before the click.
			if (ButtonCall.IsChecked == true)
			{
				CallScanContinuously = false;

				OnCallButtonClick();
			}
		}
	}
}
