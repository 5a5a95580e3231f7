using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The header image of a bill type, as QRSuccess shows it.
    /// </summary>
    public class ContractTypeImageHeaderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return "HeaderGas.png";
                case BillTypes.Energy:
                    return "HeaderLuce.png";
                case BillTypes.Tele:
                    return "HeaderCalore.png";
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
