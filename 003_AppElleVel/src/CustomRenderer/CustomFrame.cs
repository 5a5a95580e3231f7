using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// The contract cards' frame; everything it shows is set in XAML.
    /// </summary>
    public class CustomFrame : Frame
    {
    }
}
