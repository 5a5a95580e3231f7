using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// Navigation page with the app's blue bar and white bar text.
    /// </summary>
    public class BlueNavigationPage : NavigationPage
    {
        public BlueNavigationPage(Page root) : base(root)
        {
            BarBackgroundColor = Color.FromHex("109cd6");
            BarTextColor = Color.White;
        }
    }
}
