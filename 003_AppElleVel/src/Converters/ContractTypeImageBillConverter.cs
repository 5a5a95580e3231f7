using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The image of a bill type in the bill lists.
    /// </summary>
    public class ContractTypeImageBillConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return "BollettaGas.png";
                case BillTypes.Energy:
                    return "BollettaLuce.png";
                case BillTypes.Tele:
                    return "BollettaCalore.png";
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
