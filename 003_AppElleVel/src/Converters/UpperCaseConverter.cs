using System;
using System.Globalization;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// Formats a DateTime with the format given as ConverterParameter (e.g. "MMMM yy") and upper-
    /// cases it: in the app's Italian culture March 2024 with "MMM yy" gives "MAR 24".
    /// </summary>
    public class UpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date)
                return date.ToString((string)parameter, culture).ToUpper(culture);
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
