using System;
using System.Globalization;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// Formats a decimal with the format given as ConverterParameter and puts '+' before a
    /// positive value: 12.34 with "F1" gives "+12,3" in the Italian culture, -5 gives "-5,0".
    /// </summary>
    public class DisplaySignConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal number)
                return (number > 0 ? "+" : string.Empty) + number.ToString((string)parameter, culture);
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
