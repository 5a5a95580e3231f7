/*
 * Shows the first offer of the given view model as a modal page, opens its link on request, and on
 * close stores the toggle under that offer's Id before dismissing.
 */
using System;
using System.Linq;
using App_ElleVel.ViewModels.Offers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Offers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainOffer : ContentPage
    {
        private OffersViewModel _viewModel;

        public MainOffer(OffersViewModel viewModel)
        {
            InitializeComponent();

            // The offer cell keeps a 750:470 aspect ratio, so a device width of 375 gives a height
            // of 235.
            var height = App.DeviceWidth * 470 / 750;
            viewModel.CellHeight = height;
            BindingContext = _viewModel = viewModel;

            if (Device.RuntimePlatform == "iOS")
            {
                // Only the top margin changes, so content starts below the safe-area inset.
                Content.Margin = new Thickness(Content.Margin.Left, App.InsetSafeArea.Top, Content.Margin.Right, Content.Margin.Bottom);
            }
        }

        private void GoToOfferClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri(_viewModel.Offers.First().Offer_Link));
        }

        private void CloseClicked(object sender, EventArgs args)
        {
            // First() throws if Offers is empty.
            Application.Current.Properties[_viewModel.Offers.First().Id] = notShowAnymore.IsToggled;
            // The save is not awaited, so the page closes straight away.
            Application.Current.SavePropertiesAsync();
            Navigation.PopModalAsync();
        }
    }
}
