using System;
using System.Globalization;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The euros of a decimal amount rounded to the cent, with thousands separators: 1234.567
    /// gives "1.234" in the Italian culture. GetDecimalPartConverter gives its cents.
    /// </summary>
    public class GetIntegerPartConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal amount)
                return Math.Truncate(Math.Round(amount, 2, MidpointRounding.AwayFromZero)).ToString("#,0", culture);
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
