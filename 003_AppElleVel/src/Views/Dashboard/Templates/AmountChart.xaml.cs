/*
 * Shows a dashboard chart template whose binding context arrives as a tuple of an int and the
 * dashboard view model. The view model is unpacked so the XAML content binds to it, and a tap on
 * the total amount rate shows an alert with total spend and its year-over-year change.
 */
using System;
using App_ElleVel.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Dashboard.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AmountChart : ContentView
    {
        DashboardViewModel _viewModel;

        public AmountChart()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // Any other binding context yields null and is ignored, so the previous view model and
            // content binding stay in place.
            var tuple = BindingContext as Tuple<int, DashboardViewModel>;

            if (tuple != null)
            {
                _viewModel = tuple.Item2;
                // The content binds to the view model alone, not to the tuple.
                Content.BindingContext = tuple.Item2;
            }
        }

        async void TotalAmountRateClicked(object sender, System.EventArgs e)
        {
            // The amount is rounded to 2 decimals and the rate to 1; a rate of exactly 0 takes the
            // "in meno" wording.
            string msg = $"La Tua spesa complessiva per tutti i contratti DALLERIX Energia associati al Tuo DALLERIX ID è stata di {Math.Round(_viewModel.TotalAmount, 2)}€. {Math.Round(_viewModel.TotalAmountRate, 1)}% {(_viewModel.TotalAmountRate > 0 ? "in più" : "in meno")} rispetto allo stesso mese dell'anno precedente.";
            await Application.Current.MainPage.DisplayAlert("Spesa corrente", msg, "Chiudi");
        }
    }
}
