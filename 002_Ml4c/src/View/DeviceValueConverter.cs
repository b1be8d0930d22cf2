namespace Ml4c.View
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Wertkonverter für die Geräteauswahl: ein Auswahlknopf ist gesetzt, wenn das gewählte Gerät sein Parameter ist;
    /// setzen wählt dieses Gerät.
    /// </summary>
    public class DeviceValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return true.Equals(value) ? parameter : Binding.DoNothing;
        }
    }
}
