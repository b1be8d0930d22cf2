/*
 * Converts a System.Drawing.Color from a view model into a WPF SolidColorBrush, keeping alpha and
 * every channel.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace MLogXPlugin.View
{
    /// <summary>
    /// Shows a <see cref="System.Drawing.Color"/> of a view model as a brush.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a Color gives a transparent brush.
            var color = value is System.Drawing.Color c ? c : System.Drawing.Color.Transparent;
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; the brush is never written back.
            throw new NotSupportedException();
        }
    }
}
