using System;
using System.Globalization;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// Tells the validation hints whether anything was typed: a text length above zero gives true.
    /// </summary>
    public class MultiTriggerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int length && length > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
