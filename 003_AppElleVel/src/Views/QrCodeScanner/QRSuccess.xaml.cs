/*
 * Shows a confirmation page for a contract linked by QR scan, with a message and header icon
 * chosen from the contract's bill type. The End button leaves this page by replacing the detail of
 * the app's master-detail page with a fresh contracts list.
 */
using App_ElleVel.CustomRenderer;
using App_ElleVel.Models;
using App_ElleVel.Views.Contracts;
using JalbeTra;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.QrCodeScanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRSuccess : ContentPage
    {
        public QRSuccess(Contract contract)
        {
            // An empty title makes back buttons on pages pushed above this one show no text.
            NavigationPage.SetBackButtonTitle (this, "");

            InitializeComponent();

            // If the bill type matches none of the cases, both stay empty: the message shows empty
            // quotes and no icon is set.
            var commodity = string.Empty;
            var icon = string.Empty;

            switch (contract.BillType)
            {
                case BillTypes.Energy:
                    commodity = "Energia elettrica";
                    icon = "HeaderLuce.png";
                    break;

                case BillTypes.Gas:
                    commodity = "Gas Naturale";
                    icon= "HeaderGas.png";
                    break;

                case BillTypes.Tele:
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
            var masterPage = App.Current.MainPage as MasterDetailPage;

            // Setting Detail swaps out the whole navigation stack, so the contracts list becomes
            // the new root and the scanner pages are gone.
            masterPage.Detail = new BlueNavigationPage(new ContractsList());
        }
    }
}
