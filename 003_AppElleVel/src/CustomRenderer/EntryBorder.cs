using Xamarin.Forms;

namespace App_ElleVel.CustomRenders
{
    /// <summary>
    /// The element of the Android EntryBorderRenderer (src/Droid).
    /// </summary>
    public class EntryBorder : Entry
    {
    }
}
