/*
 * Turns a comma-separated string from a binding into a WPF Thickness made from one, two or four
 * numbers. ConvertBack throws, so the converter works one way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace BRADEZA.SolviMex.Controls.Converter
{
    public class MarginConverter : IValueConverter
    {
        public object Convert(object values, Type targetType, object parameter, CultureInfo culture)
        {
            var objects = ((string)values).Split(',');
            switch (objects.Count())
            {
                case 1:
                    return new Thickness(System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[0]));
                case 2:
                    // Thickness takes left, top, right, bottom, so "5,10" gives left and right 5,
                    // top and bottom 10.
                    return new Thickness(System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[1]), System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[1]));
                case 4:
                    return new Thickness(System.Convert.ToDouble(objects[0]), System.Convert.ToDouble(objects[1]), System.Convert.ToDouble(objects[2]), System.Convert.ToDouble(objects[3]));
                // Three pieces, or more than four, give a zero margin.
                default:
                    return new Thickness(0, 0, 0, 0);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
