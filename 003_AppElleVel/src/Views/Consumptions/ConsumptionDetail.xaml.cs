/*
 * Shows the consumption details of a contract's supplies. The constructor builds the view model as
 * binding context, titles the page for either the whole contract or a single supply, and tightens
 * the layout on low-density phones. Picker events push the chosen supply into the view model.
 */
using System.Collections.Generic;
using App_ElleVel.ViewModels.Consumptions;
using App_ElleVel.Models;
using Xamarin.Forms;
using App_ElleVel.CustomRenderer;
using System;
using Plugin.DeviceInfo;

namespace App_ElleVel.Views.Consumptions
{
    public partial class ConsumptionDetail : ContentPage
    {
        ConsumptionDetailViewModel _viewModel;
        public ConsumptionDetail(Contract contract, List<IBaseSupply> supplies, bool showSingleService = false)
        {
            // The view model is set before InitializeComponent, so the XAML bindings resolve
            // against it. It also receives the page's Navigation so it can push pages itself.
            BindingContext = _viewModel = new ConsumptionDetailViewModel(contract, supplies, showSingleService)
            {
                CurrentNavigation = Navigation
            };
            InitializeComponent();
            Title = !showSingleService ? "Consumi del Contratto" : "Consumi della Tua Fornitura";
            //Adattamento UI per devide con densità e risoluzioni particolari
            if(App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                // This applies only for a density strictly between 0 and 2 on a non-tablet. For
                // example, a phone reporting 1.5 gets 50-high buttons.
                bottomButtons.HeightRequest = 50;
                preferredSupply.Padding = new Thickness(20, 12, 20, 10);
            }
        }
        private void ChangeServiceClicked(object sender, EventArgs args)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Giving the picker focus opens its selection list.
                services.Focus();
            });
        }
        void OnServiceChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1, meaning nothing is selected, is forced to the first item
            // before the lookup below.
            if ((sender as Picker).SelectedIndex < 0)
            {
                (sender as Picker).SelectedIndex = 0;
            }
            _viewModel.PreferredSupply = (BaseSupply)(sender as Picker).ItemsSource[(sender as Picker).SelectedIndex];
        }
    }
}
