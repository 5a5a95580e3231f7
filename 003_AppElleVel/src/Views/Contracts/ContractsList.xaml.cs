/*
 * Shows a contract list bound to a view model that is built either empty or from a given list. On
 * appearing, it reloads the contracts only when the app-wide App.UpdateContracts flag is set, then
 * clears that flag. The menu and add handlers open the QR scanner page, and tapping a row opens
 * that contract's detail.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Views.QrCodeScanner;
using App_ElleVel.ViewModels.Contract;

namespace App_ElleVel.Views.Contracts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractsList : ContentPage
    {
        private ContractsListViewModel _viewModel;

        public ContractsList()
        {
            // Clearing the flag here stops the first OnAppearing from refreshing unless the flag
            // is set again later.
            App.UpdateContracts = false;
            BindingContext = _viewModel = new ContractsListViewModel();
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        public ContractsList(List<Models.Contract> contracts)
        {
            // This overload leaves App.UpdateContracts untouched, so if the flag is already set,
            // the list refreshes on first appearing.
            BindingContext = _viewModel = new ContractsListViewModel(contracts);
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (App.UpdateContracts)
            {
                _viewModel.RefreshContracts.Execute(contracts);
                App.UpdateContracts = false;
            }

        }

        async void MoreClicked(object sender, EventArgs args)
        {
            if (Device.RuntimePlatform == "Android")
            {
                // On Android the option is labelled "- Aggiungi nuovo contratto". Replace and Trim
                // reduce it to "Aggiungi nuovo contratto". Choosing "Annulla" gives no match, and
                // a null action gives null text through ?.
                var action = await DisplayActionSheet(null, "Annulla", null, "- Aggiungi nuovo contratto");

                var text = action?.Replace("-", "").Trim();

                if (text == "Aggiungi nuovo contratto")
                    await Navigation.PushAsync(new Scanner());

            }
            else
            {
                var action = await DisplayActionSheet(null, "Annulla", null, "Aggiungi nuovo contratto");

                var text = action?.Replace("-", "").Trim();

                if (text == "Aggiungi nuovo contratto")
                    await Navigation.PushAsync(new Scanner());

            }
        }

        async void ContractDetailClicked(ListView sender, EventArgs arg)
        {
            await Navigation.PushAsync(new ContractDetail(sender.SelectedItem as Models.Contract, false, false));

            // Clearing the selection stops the row from staying selected, so it can be chosen
            // again.
            sender.SelectedItem = null;

        }

        async void AddContractClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Scanner());
        }


    }
}
