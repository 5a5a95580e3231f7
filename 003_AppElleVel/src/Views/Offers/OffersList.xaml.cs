namespace App_ElleVel.Views.Offers
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using App_ElleVel;
    using App_ElleVel.ViewModels.Offers;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OffersList : ContentPage
    {
        public OffersList()
        {
            this.InitializeComponent();
            // Recupero la dimensione per mantenere la stessa di una Banner
            // dn = Height della singola offerta
            // b = 470 dimensione di una Banner
            // c = 750 dimensione di una Banner
            double dn, b, c;
            b = 470;
            c = 750;
            // Height keeps the banner's 750x470 aspect at full device width, e.g. 375 wide gives
            // 375*470/750 = 235.
            dn = App.DeviceWidth * b / c;

            // The 40 subtracted matches the 20+20 vertical padding (Padding="20,10" gives 10 top
            // and bottom, so only 20) in the cell; CellHeight is read via the container's
            // BindingContext.
            this.BindingContext = new OffersViewModel(false, null) { CellHeight = dn - 40 };
        }

        /// <summary>
        /// Apre il link dell'offerta selezionata
        /// </summary>
        /// <param name="sender">ListView.</param>
        /// <param name="args">Event arguments.</param>
        private void OfferClicked(ListView sender, EventArgs args)
        {
            var offer = (Offer)sender.SelectedItem;
            if (offer != null)
            {
                // Uri constructor throws on an empty or malformed Offer_Link.
                Device.OpenUri(new System.Uri(offer.Offer_Link));
            }
        }
    }
}
