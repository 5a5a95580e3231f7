/*
 * Code-behind for a compiled XAML ContentView, whose constructor builds the XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.CommonTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConsumptionsGridInfo : ContentView
	{
		public ConsumptionsGridInfo ()
		{
			InitializeComponent ();
        }
	}
}
