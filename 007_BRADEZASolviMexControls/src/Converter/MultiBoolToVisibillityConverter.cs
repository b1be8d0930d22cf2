using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BRADEZA.SolviMex.Controls.Converter
{
    /// <summary>
    /// Combines several bound values into one Visibility: TrueValue when none is false, FalseValue
    /// otherwise.
    /// </summary>
    public class MultiBoolToVisibillityConverter : IMultiValueConverter
    {
        public Visibility TrueValue { get; set; }

        public Visibility FalseValue { get; set; }

        public MultiBoolToVisibillityConverter()
        {
            // Collapsed also frees the element's layout space, unlike Hidden.
            this.FalseValue = Visibility.Collapsed;
            this.TrueValue = Visibility.Visible;
            this.NegateBinding = false;
            this.NegationIndices = new int[0];
        }

        /// <summary>
        ///     Gets or sets a value indicating whether to negate the values of the bindings or not.
        /// </summary>
        public bool NegateBinding { get; set; }

        /// <summary>
        ///     Gets or sets the indices of the values to negate
        /// </summary>
        public int[] NegationIndices { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = true;
            var index = 0;
            foreach (var value in values)
            {
                var negate = this.NegateBinding
                    || (this.NegationIndices != null && Array.IndexOf(this.NegationIndices, index) >= 0);
                index++;
                // Only a bool false (after any negation) hides; nulls, unset values and non-bool items count as true,
                // and an empty array yields TrueValue.
                if (value is bool && (bool)value == negate)
                {
                    result = false;
                    break;
                }
            }
            return result ? this.TrueValue : this.FalseValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("BooleanAndConverter is a OneWay converter.");
        }
    }
}
