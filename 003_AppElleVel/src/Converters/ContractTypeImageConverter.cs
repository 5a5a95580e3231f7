using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The image of a bill type on the contract cards.
    /// </summary>
    public class ContractTypeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return "ContrattoGas.png";
                case BillTypes.Energy:
                    return "ContrattoLuce.png";
                case BillTypes.Tele:
                    return "ContrattoCalore.png";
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
