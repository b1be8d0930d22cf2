using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Extensions;
using System.Windows;
using System.Windows.Media;

namespace BRADEZA.SolviMex.Controls.WPF;

/// <summary>
///     Visualisiert den Speicher.
/// </summary>
public partial class MemoryVisualization : UserControlBase
{
    /// <summary>
    ///     Color Eigenschaft
    /// </summary>
    public static readonly DependencyProperty BackgroundProperty =
        DependencyProperty.Register
        (
            "Background", typeof(Brush), typeof(MemoryVisualization),
            new PropertyMetadata(Brushes.Blue, BackGroundCallback)
        );

    /// <summary>
    ///     Aktueller Wert Eigenschaft
    /// </summary>
    public static readonly DependencyProperty ActualValueProperty =
        DependencyProperty.Register
        (
            "ActualValue", typeof(long), typeof(MemoryVisualization),
            new PropertyMetadata(0L, ActValueCallback)
        );

    /// <summary>
    ///     Sollwert Eigenschaft
    /// </summary>
    public static readonly DependencyProperty SetPointProperty =
        DependencyProperty.Register
        (
            "SetPoint", typeof(long), typeof(MemoryVisualization),
            new PropertyMetadata(0L, ActValueCallback)
        );

    /// <summary>
    ///     Beschreibung des Speichers Eigenschaft
    /// </summary>
    public static readonly DependencyProperty VolumeDescriptionProperty =
        DependencyProperty.Register
        (
            "VolumeDescription", typeof(string), typeof(MemoryVisualization),
            new PropertyMetadata("System")
        );

    /// <summary>
    ///     Zeige freien Bereich an Eigenschaft
    /// </summary>
    public static readonly DependencyProperty ShowFreeSpaceProperty =
        DependencyProperty.Register
        (
            "ShowFreeSpace", typeof(bool), typeof(MemoryVisualization),
            new PropertyMetadata(true)
        );

    private string memoryDisplay;
    private double percetage;

    /// <summary>
    ///     Standardkonstruktor
    /// </summary>
    public MemoryVisualization()
    {
        InitializeComponent();
        // Percentage starts at 0 and raises PropertyChanged before any value is set.
        Percentage = 0;
        ((FrameworkElement)Content).DataContext = this;
    }

    /// <summary>
    ///     Hintergrund des  Speichers
    /// </summary>
    public Brush Background
    {
        get => (Brush)GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    /// <summary>
    ///     Callback für die Background Änderung
    /// </summary>
    private static void BackGroundCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The Background property colours the bar's foreground, not this control's own background.
        var color = (Brush)e.NewValue;
        ((MemoryVisualization)d).SpaceBar.Foreground = color;
    }

    /// <summary>
    ///     Aktueller Wert
    /// </summary>
    public long ActualValue
    {
        get => (long)GetValue(ActualValueProperty);
        set => SetValue(ActualValueProperty, value);
    }

    /// <summary>
    ///     Sollwert
    /// </summary>
    public long SetPoint
    {
        get => (long)GetValue(SetPointProperty);
        set => SetValue(SetPointProperty, value);
    }


    /// <summary>
    ///     Beschreibung des Speichers
    /// </summary>
    public string VolumeDescription
    {
        get => (string)GetValue(VolumeDescriptionProperty);
        set => SetValue(VolumeDescriptionProperty, value);
    }

    /// <summary>
    ///     Zeige freien Bereich an
    /// </summary>
    public bool ShowFreeSpace
    {
        get => (bool)GetValue(ShowFreeSpaceProperty);
        set => SetValue(ShowFreeSpaceProperty, value);
    }

    /// <summary>
    ///     Text für die Anzeige des Speichers.
    /// </summary>
    public string MemoryDisplay
    {
        get => memoryDisplay;
        set
        {
            // MemoryDisplay raises PropertyChanged on every set, even when the text is unchanged.
            memoryDisplay = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Berechnetes Verhältnis von belegt zu frei / frei zu belegt je nach Einstellung in % (0-100)
    /// </summary>
    public double Percentage
    {
        get => percetage;
        set
        {
            percetage = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    ///     Callback für die Änderung des aktuellen Wertes oder des Sollwertes.
    /// </summary>
    private static void ActValueCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var memVis = (MemoryVisualization)d;
        // Both ActualValue and SetPoint route here, so the result is recomputed whichever changes;
        // ShowFreeSpace has no callback and only takes effect on the next value change.
        memVis.CalculatePercentage();
    }

    /// <summary>
    ///     Berechnet die Anzeige
    /// </summary>
    private void CalculatePercentage()
    {
        // A zero SetPoint would make the division below throw, so it yields 0 % and leaves
        // MemoryDisplay and the bar colour as they were.
        if (SetPoint.Equals(0))
        {
            Percentage = 0;
            return;
        }

        if (ShowFreeSpace)
        {
            // ActualValue*100 is long arithmetic and divides by SetPoint with integer truncation
            // before widening to double, so 30/200 gives 100 - 15 = 85, and 1/3 gives 100 - 33 =
            // 67 rather than 66.67.
            Percentage = 100 - ActualValue * 100 / SetPoint;

            MemoryDisplay = $"{ActualValue.ToFileSize()} frei von {SetPoint.ToFileSize()}";
            // Red from 95 %; below, the bar takes the Background brush again.
            if (percetage >= 95) SpaceBar.Foreground = new SolidColorBrush(Color.FromArgb(System.Drawing.Color.Red.A, System.Drawing.Color.Red.R, System.Drawing.Color.Red.G, System.Drawing.Color.Red.B));
            else SpaceBar.Foreground = Background;


        }
        else
        {
            // Same truncating long division as the free-space branch: 1 of 3 gives 33.
            Percentage = ActualValue * 100 / SetPoint;

            MemoryDisplay = $"{ActualValue.ToFileSize()} belegt von {SetPoint.ToFileSize()}";
            // In this mode the bar turns red at 5 % or below, keyed to the computed percentage.
            if (percetage <= 5) SpaceBar.Foreground = new SolidColorBrush(Color.FromArgb(System.Drawing.Color.Red.A, System.Drawing.Color.Red.R, System.Drawing.Color.Red.G, System.Drawing.Color.Red.B));
            else SpaceBar.Foreground = Background;
        }
    }
}
