using System;
using App_ElleVel.Views.Contracts;
using App_ElleVel.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Models;
using App_ElleVel.Services;
using App_ElleVel.Services.Localize;

namespace App_ElleVel.Views.Dashboard.Templates
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class TeleChart : ContentView
    {
        /// <summary>
        /// Holds the TeleViewModel that the inner content binds to for ConsumptionsAvailable and
        /// IsLoading.
        /// </summary>
        DashboardConsumptionViewModel _viewModel;
        DashboardViewModel _parentViewModel;

        public TeleChart()
        {
            InitializeComponent();

            // Only non-tablet devices with density in the range (0, 2) get the tighter padding and
            // margin; tablets keep the XAML values.
            if (App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                this.consumptionContainer.Padding = new Thickness(25, 0, 25, 5);
                this.toggles.Margin = new Thickness(0, 0, 0, 15);
            }
        }

        protected override void OnBindingContextChanged()
        {
            Tuple<int, DashboardViewModel> vm = this.BindingContext as Tuple<int, DashboardViewModel>;
            if (vm != null)
            {
                this._parentViewModel = vm.Item2;
                // The content gets the child view model while the control itself keeps the tuple,
                // so XAML bindings resolve against TeleViewModel.
                this.Content.BindingContext = _viewModel = _parentViewModel.TeleViewModel;
                this.contracts.ItemsSource = _parentViewModel.TeleContracts;
                this.contracts.ItemDisplayBinding = new Binding("PickerContract", converter: null, converterParameter: null, stringFormat: Device.RuntimePlatform == Device.Android ? "- {0}" : "{0}", source: null);
            }

        }

        private void ChangeContractClicked(object sender, EventArgs args)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Focusing the invisible picker is what opens its native list; it is dispatched to
                // the main thread.
                this.contracts.Focus();
            });
        }

        private async void OnContractChanged(object sender, EventArgs e)
        {
            // With no selection the first contract is used, so an empty TeleContracts list fails
            // on the indexer below.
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
