/*
 * Code-behind for a content view whose layout is defined entirely in XAML, which is compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.WalkThroughCarousel.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page2 : ContentView
    {
		public Page2 ()
		{
			InitializeComponent ();
		}
	}
}
