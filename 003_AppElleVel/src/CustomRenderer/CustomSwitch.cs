/*
 * Adds a bindable Color to a Switch and copies each change of it onto OnColor, so styles can set
 * the on colour through this property.
 */
using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// Switch whose Color is its on colour.
    /// </summary>
    public class CustomSwitch : Switch
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(CustomSwitch), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((Switch)bindable).OnColor = (Color)newValue);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }
}
