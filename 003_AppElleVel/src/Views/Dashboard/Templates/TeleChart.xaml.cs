/*
 * Shows the tele consumption section of the dashboard and expects a Tuple of an int and the
 * dashboard view model as binding context. From that tuple it binds its content to the parent's
 * TeleViewModel and fills the contract picker from TeleContracts. Tapping change-contract focuses
 * the picker, choosing a contract pushes its detail page, and the add button pushes the QR
 * scanner.
 */
using App_ElleVel.ViewModels.Dashboard;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Models;
using App_ElleVel.Services;

namespace App_ElleVel.Views.Dashboard.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeleChart : ContentView
    {
        private DashboardConsumptionViewModel _viewModel;
        private DashboardViewModel _parentViewModel;

        public TeleChart()
        {
            InitializeComponent();

            // On non-tablet devices with a density between 0 and 2, such as 1.5, the padding and
            // toggle margin are tightened.
            if (App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                this.consumptionContainer.Padding = new Thickness(25, 0, 25, 5);
                this.toggles.Margin = new Thickness(0, 0, 0, 15);
            }
        }

        protected override void OnBindingContextChanged()
        {
            // Any other binding context type yields null and leaves the view unbound.
            Tuple<int, DashboardViewModel> vm = this.BindingContext as Tuple<int, DashboardViewModel>;
            if (vm != null)
            {
                this._parentViewModel = vm.Item2;
                this.Content.BindingContext = _viewModel = _parentViewModel.TeleViewModel;
                this.contracts.ItemsSource = _parentViewModel.TeleContracts;
                // On Android each picker entry is shown with a "- " prefix.
                this.contracts.ItemDisplayBinding = new Binding("PickerContract", converter: null, converterParameter: null, stringFormat: Device.RuntimePlatform == Device.Android ? "- {0}" : "{0}", source: null);
            }
        }

        private void ChangeContractClicked(object sender, EventArgs args)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.contracts.Focus();
            });
        }

        private async void OnContractChanged(object sender, EventArgs e)
        {
            // When the picker has no selection, the first contract is opened.
            if (((Picker)sender).SelectedIndex < 0)
            {
                ((Picker)sender).SelectedIndex = 0;
            }

            // Get the item selected
            Contract myContract = (Contract)((Picker)sender)?.ItemsSource[((Picker)sender).SelectedIndex];

            await Navigation.PushAsync(new ContractDetail(myContract, true, false));
        }

        private async void AddContractClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new QrCodeScanner.Scanner());
        }
    }
}
