/*
 * Shows a progress bar with a text laid over it. The constructor builds a grid holding a WPF
 * ProgressBar and a centred TextBlock, and binds them to this control's Value, Foreground and
 * Text, so setting those on the control updates the inner elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BRADEZA.SolviMex.Controls.WPF.CustomControls
{
    /// <summary>
    /// A progress bar in the colour of its Foreground with a text over the bar.
    /// </summary>
    public class ColoredTextProgressBar : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(ColoredTextProgressBar), new PropertyMetadata(0d));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(ColoredTextProgressBar), new PropertyMetadata(string.Empty));

        public ColoredTextProgressBar()
        {
            // The bar keeps ProgressBar's default range of 0 to 100, so a Value of 25 fills a
            // quarter.
            var bar = new ProgressBar();
            // Source = this binds to the control itself and not to the inherited DataContext.
            bar.SetBinding(RangeBase.ValueProperty, new Binding(nameof(Value)) { Source = this });
            bar.SetBinding(ForegroundProperty, new Binding(nameof(Foreground)) { Source = this });
            // The text uses the system text brush, not the bound Foreground, so it does not take
            // the bar's colour.
            var text = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Foreground = SystemColors.ControlTextBrush
            };
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Text)) { Source = this });
            // Both children share the grid's one cell; the text is added last, so it is drawn
            // above the bar.
            Content = new Grid { Children = { bar, text } };
        }

        /// <summary>
        /// How far the bar is filled, from 0 to 100.
        /// </summary>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// The text shown over the bar.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
