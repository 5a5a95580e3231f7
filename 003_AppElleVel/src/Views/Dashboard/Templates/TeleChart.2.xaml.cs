using App_ElleVel.ViewModels.Dashboard;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Models;

namespace App_ElleVel.Views.Dashboard.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TeleChart : ContentView
    {
        /// <summary>
        /// Set from the parent's TeleViewModel when a matching binding context arrives; otherwise
        /// it stays null.
        /// </summary>
        private DashboardConsumptionViewModel _viewModel;
        private DashboardViewModel _parentViewModel;

        public TeleChart()
        {
            InitializeComponent();

            // Non-tablet screens with density between 0 and 2 get less bottom padding (5 instead
            // of 10) and toggle margin (15 instead of 20).
            if (App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                this.consumptionContainer.Padding = new Thickness(25, 0, 25, 5);
                this.toggles.Margin = new Thickness(0, 0, 0, 15);
            }
        }

        protected override void OnBindingContextChanged()
        {
            // Only an int and dashboard view model pair is handled; other contexts are ignored and
            // the picker keeps no items.
            Tuple<int, DashboardViewModel> vm = this.BindingContext as Tuple<int, DashboardViewModel>;
            if (vm != null)
            {
                this._parentViewModel = vm.Item2;
                this.Content.BindingContext = _viewModel = _parentViewModel.TeleViewModel;
                this.contracts.ItemsSource = _parentViewModel.TeleContracts;
                // On Android each entry is shown as "- name"; other platforms show PickerContract
                // as is.
                this.contracts.ItemDisplayBinding = new Binding("PickerContract", converter: null, converterParameter: null, stringFormat: Device.RuntimePlatform == Device.Android ? "- {0}" : "{0}", source: null);
            }
        }

        private void ChangeContractClicked(object sender, EventArgs args)
        {
            // The picker itself is hidden; tapping the label opens it by giving it focus on the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.contracts.Focus();
            });
        }

        private async void OnContractChanged(object sender, EventArgs e)
        {
            // An unselected picker still raises Done, so index 0 is forced; this throws when the
            // contract list is empty.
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
