/*
 * Closing registration page: the back button is blocked, and finishing makes login the app's root
 * page.
 */
using App_ElleVel.CustomRenderer;
using App_ElleVel.Views.Auth;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step4_End : ContentPage
    {
        public Step4_End()
        {
            InitializeComponent();
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so earlier registration steps can't
            // be reopened.
            return true;
        }

        void EndClicked(object sender, System.EventArgs args)
        {
            // Replacing MainPage drops the whole registration stack instead of pushing onto it.
            Application.Current.MainPage = new BlueNavigationPage(new Login());
        }
    }
}
