using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The colour of a bill type, as the dashboard gauge draws it.
    /// </summary>
    public class ContractTypeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return Color.FromHex("93d0f6");
                case BillTypes.Energy:
                    return Color.FromHex("f9a01b");
                case BillTypes.Tele:
                    return Color.FromHex("f47736");
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
