/*
 * Welcome page that shows the signed-in user's name, loads a main offer shortly after its first
 * appearance, and handles two button taps. The constructor fills the name label from the shared
 * session. OnAppearing checks the app-wide MainOfferShown flag, and LoadMainOffer sets it, so
 * later appearances skip the offer while the flag stays set. The contract handler shows an action
 * sheet, normalizes the chosen text, and then either pushes a QR scanner or, after a confirmation,
 * opens a website.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.CustomRenderer;
using App_ElleVel.ViewModels.Offers;
using App_ElleVel.Views.QrCodeScanner;
using App_ElleVel.Views.Supports;
using System.Threading.Tasks;


namespace App_ElleVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Wellcome : ContentPage
    {
        public Wellcome()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // Uses UserAuthName when DisplayName is blank, and sets null text when no user is
            // logged in.
            userDisplayName.Text = App.IsUserLoggedIn ? (!string.IsNullOrWhiteSpace(App.ServiceManager.Session.DisplayName) ? App.ServiceManager.Session.DisplayName : App.ServiceManager.Session.UserAuthName) : null;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (!App.MainOfferShown)
            {
                await LoadMainOffer();
            }
        }

        private async Task LoadMainOffer()
        {
            await Task.Delay(1000);
            // The flag is set before the view model is built, so a later OnAppearing does not load
            // the offer again.
            App.MainOfferShown = true;
            // The instance is not stored; it is created only for what its constructor does with
            // this page.
            new OffersViewModel(true, this);
        }

        private async void MondoDallerixClicked(object sender, EventArgs args)
        {
            await Navigation.PushModalAsync(new BlueNavigationPage(new DallerixApps()) { BarBackgroundColor = Color.FromHex("0d8abe"), BarTextColor = Color.White });
        }

        private async void AddContract(object sender, EventArgs args)
        {
            try
            {
                string result;

                // On Android the options carry a leading "- ".
                if (Device.RuntimePlatform == "Android")
                {
                    result = await DisplayActionSheet("Associa Contratto", "Annulla", null, "- Ho una bolletta DALLERIX Energia", "- Non sono ancora cliente!");
                }
                else
                {
                    result = await DisplayActionSheet("Associa Contratto", "Annulla", null, "Ho una bolletta DALLERIX Energia", "Non sono ancora cliente!");
                }


                // Removing hyphens and trimming lets both platforms' labels match the same cases,
                // e.g. "- Non sono ancora cliente!" becomes "Non sono ancora cliente!". "Annulla"
                // or a null result matches no case.
                switch (result?.Replace("-", "")?.Trim())
                {
                    case "Ho una bolletta DALLERIX Energia":
                        await Navigation.PushAsync(new Scanner());
                        break;
                    case "Non sono ancora cliente!":
                        
                        // DisplayAlert returns true only when "Continua" is chosen.
                        if (await DisplayAlert("Offerte DALLERIX Energia", "Visita il nostro sito Web per conoscere tutte le ultime opportunità del momento", "Continua", "Indietro"))
                        {
                            Device.OpenUri(new Uri("https://energia.example/"));
                        }

                        break;
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
