/*
 * Turns a bill type into its display name through GetEnumDescription; the null-conditional call
 * gives null for null or for a value that is not a bill type.
 */
using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The name of a bill type, e.g. "Gas Naturale".
    /// </summary>
    public class ContractTypeStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as BillTypes?)?.GetEnumDescription();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
