/*
 * Shows the gas consumption panel of a dashboard, using a binding context that is a tuple whose
 * second item is the dashboard view model. When that context arrives, the gas view model becomes
 * the content's binding context and the gas contracts fill a picker. Picking a contract pushes its
 * detail page, and the add action pushes the scanner page.
 */
using System;
using App_ElleVel.ViewModels.Dashboard;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Views.QrCodeScanner;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Dashboard.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GasChart : ContentView
    {
        /// <summary>
        /// Set from the parent's GasViewModel and also given to the content as its binding context.
        /// </summary>
        private DashboardConsumptionViewModel _viewModel;
        private DashboardViewModel _parentViewModel;

        public GasChart()
        {
            InitializeComponent();

            // Padding and margin are tightened only on non-tablets whose density lies strictly
            // between 0 and 2.
            if (App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                consumptionContainer.Padding = new Thickness(25, 0, 25, 5);
                toggles.Margin = new Thickness(0, 0, 0, 15);
            }
        }

        protected override void OnBindingContextChanged()
        {
            // Any other binding context type gives null, so nothing is rebound.
            var bindingContext = BindingContext as Tuple<int, DashboardViewModel>;
            if (bindingContext != null)
            {
                _parentViewModel = bindingContext.Item2;

                Content.BindingContext = _viewModel = _parentViewModel.GasViewModel;

                contracts.ItemsSource = _parentViewModel.GasContracts;
                // On Android each picker entry gets a "- " prefix.
                contracts.ItemDisplayBinding = new Binding("PickerContract", stringFormat: Device.RuntimePlatform == "Android" ? "- {0}" : "{0}");
            }
        }

        private void ChangeContractClicked(object sender, EventArgs args)
        {
            // Focusing the picker opens its selection list.
            Device.BeginInvokeOnMainThread(() => { contracts.Focus(); });
        }

        private async void OnContractChanged(object sender, EventArgs e)
        {
            // With no selection (index -1), the index is reset to the first contract.
            if (((Picker)sender).SelectedIndex < 0)
            {
                ((Picker)sender).SelectedIndex = 0;
            }

            // The contract is read from ItemsSource at the selected index.
            var selectedItem = (Models.Contract)((Picker)sender).ItemsSource[((Picker)sender).SelectedIndex];
            await Navigation.PushAsync(new ContractDetail(selectedItem, true, false));

        }

        private async void AddContractClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new Scanner());
        }
    }
}
