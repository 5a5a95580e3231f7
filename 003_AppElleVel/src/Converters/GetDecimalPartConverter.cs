/*
 * Gives the cents half of an amount shown as two labels, with the same rounding as
 * GetIntegerPartConverter so both halves come from one rounded value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The two-digit cents of a decimal amount rounded to the cent: 1234.567 gives "57".
    /// </summary>
    public class GetDecimalPartConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is decimal amount)
            {
                var rounded = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
                // Abs drops the sign of a negative amount: -3.456 rounds to -3.46, whose fraction
                // -0.46 gives 46.
                return Math.Abs((rounded - Math.Truncate(rounded)) * 100).ToString("00", culture);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
