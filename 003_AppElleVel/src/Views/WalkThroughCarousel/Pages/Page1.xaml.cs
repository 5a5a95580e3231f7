/*
 * A ContentView whose content comes from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.WalkThroughCarousel.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page1 : ContentView
    {
        public Page1 ()
        {
            // Builds the view from its XAML; this must run before any named element is used.
            InitializeComponent ();
        }
    }
}
