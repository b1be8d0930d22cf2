/*
 * Cuts a bound value's text to at most the length given in the converter parameter and marks the
 * cut with three dots. A parameter that is not an integer leaves the text whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BRADEZA.SolviMex.Controls.Converter
{
    /// <summary>
    /// Shortens the content to the length given as parameter, ending it with three dots
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class WordTripleDotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = string.Empty;

            int number = 0;
            // The parameter must not be null, because ToString is called on it.
            bool isNumeric = int.TryParse(parameter.ToString(), out number);
            if (isNumeric)
            {
                string quote = value == null ? string.Empty : value.ToString();
                if (quote.Length > number)
                {

                    var lengthToremove = quote.Length - number;

                    // Keeps number minus three characters so the dots fit: "HelloWorld!" with 8
                    // gives Remove(5), then "Hello...", which is 8 long. Math.Max stops a negative
                    // index when the parameter is below 3, leaving only "...".
                    returnValue = quote.Remove(Math.Max(quote.Length - lengthToremove - 3, 0));

                    returnValue += "...";
                }
                else
                {
                    returnValue = quote;
                }

            }
            else
            {
                returnValue = value == null ? string.Empty : value.ToString();
            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
