/*
 * Maps a bill type to one of three objects a subclass passes to the constructor, so each colour or
 * image converter is only a constructor call; bindings use it one way only.
 */
using System;
using System.Globalization;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.Converters
{
    /// <summary>
    /// Gives one value for each bill type; a value of another type or null gives null.
    /// </summary>
    public abstract class BillTypeValueConverter : IValueConverter
    {
        readonly object _gas, _energy, _tele;

        protected BillTypeValueConverter(object gas, object energy, object tele)
        {
            _gas = gas;
            _energy = energy;
            _tele = tele;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casting to a nullable enum sends null and other values to default instead of
            // throwing; a bill type beyond these three also falls there.
            switch (value as BillTypes?)
            {
                case BillTypes.Gas:
                    return _gas;
                case BillTypes.Energy:
                    return _energy;
                case BillTypes.Tele:
                    return _tele;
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
