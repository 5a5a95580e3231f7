/*
 * Reusable content view reporting whether the user switched on both its terms and conditions
 * toggles.
 */
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.CommonTemplates
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Terms : ContentView
	{
		public Terms ()
		{
			InitializeComponent ();
		}

        public bool TermsAccepted() 
        {
            // Either toggle being off yields false.
            return this.terms.IsToggled && this.conditions.IsToggled;
        }
    }
}
