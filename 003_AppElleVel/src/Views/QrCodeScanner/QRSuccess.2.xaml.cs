using App_ElleVel.CustomRenderer;
using App_ElleVel.Models;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Views.Informations;
using JalbeTra;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.QrCodeScanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRSuccess : ContentPage
    {
        /// <summary>
        /// Builds the success text and icon from the contract; a null contract throws at the
        /// switch.
        /// </summary>
        public QRSuccess(Contract contract)
        {
            NavigationPage.SetBackButtonTitle (this, "");

            // Named XAML elements exist only after this call, so it must come before filling them.
            InitializeComponent();

            var commodity = string.Empty;
            var icon = string.Empty;

            // Unlisted bill types fall through with an empty commodity and icon source.
            switch (contract.BillType)
            {
                case BillTypes.Electricity:
                    commodity = "Energia elettrica";
                    icon = "HeaderLuce.png";
                    break;

                case BillTypes.Gas:
                    commodity = "Gas Naturale";
                    icon= "HeaderGas.png";
                    break;

                case BillTypes.Heating:
                    commodity = "Teleriscaldamento";
                    icon = "HeaderCalore.png";
                    break;
            }

            finalMessage.Text = $"Hai associato con successo il Tuo contratto \"{commodity}\" {contract.CodCliente} " +
                $"intestato a {contract.ContractBusinessName}, {contract.ContractAddress} {contract.ContractCity}";

            contractTypeIcon.Source = icon;
        }

        void EndClicked(object sender, EventArgs args)
        {
            // Assumes the app root is a MasterDetailPage; otherwise masterPage is null and the
            // assignment throws.
            var masterPage = App.Current.MainPage as MasterDetailPage;

            // A fresh navigation page discards the scanner pages, so back cannot return to them.
            masterPage.Detail = new BlueNavigationPage(new ContractsList());
        }
    }
}
