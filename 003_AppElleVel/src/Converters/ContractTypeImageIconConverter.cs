using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// The small icon of a bill type.
    /// </summary>
    public class ContractTypeImageIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return "IcoGas.png";
                case BillTypes.Energy:
                    return "IcoLuce.png";
                case BillTypes.Tele:
                    return "IcoCalore.png";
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
