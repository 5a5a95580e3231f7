/*
 * Shows the energy consumption panel on the dashboard and lets the user switch or add a contract.
 * Its binding context arrives as a tuple whose second item is the dashboard view model, which
 * supplies the energy view model for the content and the contract list for the picker. Picking a
 * contract opens its detail page, and the add button opens a scanner page.
 */
using App_ElleVel.Models;
using App_ElleVel.ViewModels.Dashboard;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Views.QrCodeScanner;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Dashboard.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class EEChart : ContentView
	{
		private DashboardConsumptionViewModel _viewModel;
		private DashboardViewModel _parentViewModel;

		public EEChart()
		{
			InitializeComponent();
			// Only non-tablet devices with a density above 0 and below 2 get the tighter padding
			// and margin.
			if (App.DeviceDensity > 0f && App.DeviceDensity < 2f && Device.Idiom != TargetIdiom.Tablet)
			{
				consumptionContainer.Padding = new Thickness(25, 0, 25, 5);
				toggles.Margin = new Thickness(0, 0, 0, 15);
			}
		}

		protected override void OnBindingContextChanged()
		{
			if (BindingContext is Tuple<int, DashboardViewModel> tuple)
			{
				_parentViewModel = tuple.Item2;
				Content.BindingContext = _viewModel = _parentViewModel.EnergyViewModel;
				contracts.ItemsSource = _parentViewModel.EneContracts;
				// On Android each entry is prefixed with "- "; on other platforms the
				// PickerContract value is shown as is.
				contracts.ItemDisplayBinding = new Binding("PickerContract", stringFormat: Device.RuntimePlatform == "Android" ? "- {0}" : "{0}");
			}
		}

		private void ChangeContractClicked(object sender, EventArgs args)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				contracts.Focus();
			});
		}

		private async void OnContractChanged(object sender, EventArgs e)
		{
			// A negative index means nothing is selected, so the first contract is used; the
			// lookup below assumes the list has at least one entry.
			if (((Picker)sender).SelectedIndex < 0)
			{
				((Picker)sender).SelectedIndex = 0;
			}

			var contract = (Contract)(((Picker)sender).ItemsSource[((Picker)sender).SelectedIndex]);
			await Navigation.PushAsync(new ContractDetail(contract, true, false));
		}

		private async void AddContractClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new Scanner());
		}
	}
}
