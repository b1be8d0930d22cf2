/*
 * Provides a WPF settings panel for a serial port that lists the machine's port names in numeric
 * order and exposes each line setting as a dependency property. The constructor fills the port
 * combo box and makes the control the data context of its content. Selection handlers copy the
 * chosen parity, handshake and stop-bit items into the matching properties, where other code can
 * read or bind to them.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF;

/// <summary>
/// Interaction logic for SerialPortSettingsControl.xaml
/// </summary>
public partial class SerialPortSettingsControl : UserControl
{
    public SerialPortSettingsControl()
    {
        InitializeComponent();
        // Ports are sorted by the number after "COM", so COM10 follows COM9 rather than COM1. A
        // name that does not reduce to an integer this way is placed after the numbered ports,
        // ordered by name.
        comportCB.ItemsSource = SerialPort.GetPortNames()
            .OrderBy(port => int.TryParse(port.Replace("COM", string.Empty), out var number) ? number : int.MaxValue)
            .ThenBy(port => port, StringComparer.Ordinal).ToArray();
        // Preselects the first port in the sorted list. The root content element then takes the
        // control as its DataContext, so bindings inside the control's content resolve against
        // these properties.
        comportCB.SelectedIndex = 0;
        (Content as FrameworkElement).DataContext = this;
    }

    /// <summary>
    /// Casts the selected item straight to Parity, so the parity combo box's items must be Parity
    /// values.
    /// </summary>
    private void ParityCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ParityValue = (Parity)parityCB.SelectedItem;
    }

    /// <summary>
    /// Parity defaults to Even until the user makes a selection.
    /// </summary>
    public static readonly DependencyProperty ParityProperty =
        DependencyProperty.Register("ParityValue", typeof(Parity), typeof(SerialPortSettingsControl),
            new PropertyMetadata(Parity.Even));

    public Parity ParityValue
    {
        get => (Parity)GetValue(ParityProperty);
        set => SetValue(ParityProperty, value);
    }

    /// <summary>
    /// Stop bits default to One until the stop-bit handler writes the selected value.
    /// </summary>
    public static readonly DependencyProperty StopBitsProperty =
        DependencyProperty.Register("StopBit", typeof(StopBits), typeof(SerialPortSettingsControl),
            new PropertyMetadata(StopBits.One));

    public StopBits StopBit
    {
        get => (StopBits)GetValue(StopBitsProperty);
        set => SetValue(StopBitsProperty, value);
    }

    public static readonly DependencyProperty HandshakeProperty =
        DependencyProperty.Register("Handshake", typeof(Handshake), typeof(SerialPortSettingsControl),
            new PropertyMetadata(Handshake.None));

    public Handshake HandShakeValue
    {
        get => (Handshake)GetValue(HandshakeProperty);
        set => SetValue(HandshakeProperty, value);
    }

    /// <summary>
    /// Data bits default to 8. The value is stored under the registered name "DataBits", while the
    /// instance wrapper is named Databit.
    /// </summary>
    public static readonly DependencyProperty DataBitsProperty =
        DependencyProperty.Register("DataBits", typeof(int), typeof(SerialPortSettingsControl),
            new PropertyMetadata(8));

    /// <summary>
    /// Stores the data-bits value on whatever element is passed, not only on this control.
    /// </summary>
    public static void SetDataBits(DependencyObject element, int value) =>
        element.SetValue(DataBitsProperty, value);

    public static int GetDataBits(DependencyObject element) =>
        (int)element.GetValue(DataBitsProperty);

    public int Databit
    {
        get => (int)GetValue(DataBitsProperty);
        set => SetValue(DataBitsProperty, value);
    }

    /// <summary>
    /// Baud rate defaults to 9600. This property is registered as attached, but this class reads
    /// and writes it through the instance wrapper below.
    /// </summary>
    public static readonly DependencyProperty BaudrateProperty = DependencyProperty.RegisterAttached(
        "Baudrate",
        typeof(int),
        typeof(SerialPortSettingsControl),
        new PropertyMetadata(9600));

    public int Baudrate
    {
        get => (int)GetValue(BaudrateProperty);
        set => SetValue(BaudrateProperty, value);
    }

    /// <summary>
    /// DTR and RTS both default to false.
    /// </summary>
    public static readonly DependencyProperty DtrProperty = DependencyProperty.RegisterAttached(
        "DTR",
        typeof(bool),
        typeof(SerialPortSettingsControl),
        new PropertyMetadata(false));

    public bool DTR
    {
        get => (bool)GetValue(DtrProperty);
        set => SetValue(DtrProperty, value);
    }

    public static readonly DependencyProperty RtsProperty = DependencyProperty.RegisterAttached(
        "RTS",
        typeof(bool),
        typeof(SerialPortSettingsControl),
        new PropertyMetadata(false));

    public bool RTS
    {
        get => (bool)GetValue(RtsProperty);
        set => SetValue(RtsProperty, value);
    }

    /// <summary>
    /// Port name starts empty. None of the shown handlers writes it from the port combo box.
    /// </summary>
    public static readonly DependencyProperty PortnameProperty =
        DependencyProperty.Register("Portname", typeof(string), typeof(SerialPortSettingsControl),
            new PropertyMetadata(string.Empty));

    public string Portname
    {
        get => (string)GetValue(PortnameProperty);
        set => SetValue(PortnameProperty, value);
    }

    /// <summary>
    /// Copies the chosen handshake into HandShakeValue. The handshake combo box's items must be
    /// Handshake values.
    /// </summary>
    private void handshakeCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        HandShakeValue = (Handshake)handshakeCB.SelectedItem;
    }

    /// <summary>
    /// Copies the chosen item into StopBit, so the stop-bit combo box's items must be StopBits
    /// values.
    /// </summary>
    private void stopbitCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        StopBit = (StopBits)stopbitCB.SelectedItem;
    }
}
