using System;
using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// Picker that raises Done whenever it closes, even if the selection did not change, so a page
    /// can act on the item already selected. The pages open it with Focus().
    /// </summary>
    public class CustomPicker : Picker
    {
        public event EventHandler Done;

        public CustomPicker()
        {
            // Closing the picker takes its focus away.
            Unfocused += (sender, e) => Done?.Invoke(this, EventArgs.Empty);
        }
    }
}
