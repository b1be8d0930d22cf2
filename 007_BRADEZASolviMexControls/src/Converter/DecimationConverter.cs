using System;
using System.Globalization;
using System.Windows.Data;

namespace BRADEZA.SolviMex.Controls.Converter
{
    /// <summary>
    /// Shows a number with as many decimals as the parameter gives (uint), and reads it back from the text.
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class DecimationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture).ToString("F" + System.Convert.ToUInt32(parameter ?? 0u), culture);
        }

        /// <summary>
        /// Text that is no number throws, which the binding's ExceptionValidationRule reports.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return double.Parse((string)value, NumberStyles.Float | NumberStyles.AllowThousands, culture);
        }
    }
}
