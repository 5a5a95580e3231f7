/*
 * Shows a consumption-and-spending grid bound to a BaseConsumptionDetailViewModel. On each binding
 * change it moves its PropertyChanged subscription to the new view model. When ShowConsumption
 * flips, it fades both value sets out and then fades one back in. Container size changes are
 * written back to the view model as MaxHeightRequest. Taps open Italian alerts that compare this
 * period's totals with the same period a year earlier.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using App_ElleVel.ViewModels.Consumptions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.CommonTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ConsumptionsGrid : ContentView
	{
        /// <summary>
        /// The bound view model is kept here so its handler can be detached when the binding
        /// context changes.
        /// </summary>
        private BaseConsumptionDetailViewModel _viewModel;
    
		public ConsumptionsGrid()
		{
			InitializeComponent ();

            containerGrid.SizeChanged += ContainerGrid_SizeChanged;
        }

        protected override void OnBindingContextChanged()
        {
            // Unsubscribing from the view model bound until now first stops a second handler
            // when the same one is bound again, and leaves a replaced one alone.
            if (_viewModel != null)
                _viewModel.PropertyChanged -= _viewModel_PropertyChanged;
            // A null context passes the cast; any other type throws InvalidCastException.
            _viewModel = (BaseConsumptionDetailViewModel)BindingContext;
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged += _viewModel_PropertyChanged;
            }

            base.OnBindingContextChanged();
        }

        private void _viewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(BaseConsumptionDetailViewModel.ShowConsumption)) return;

            // Animations run on the main thread because PropertyChanged may be raised from another
            // one.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var firstTask = amountValues.FadeTo(0, 200, Easing.SinOut);
                var secondTask = consumptionValues.FadeTo(0, 200, Easing.SinOut);

                await Task.WhenAll(firstTask, secondTask);

                // Both sets fade to 0 over 200 ms, then after 1200 ms only the selected set
                // returns to opacity 1 over 500 ms, placed at HorizontalLineTranslation.
                if (((BaseConsumptionDetailViewModel)sender).ShowConsumption)
                {
                    await Task.Delay(1200);
                    consumptionValues.TranslationY = (double)_viewModel.HorizontalLineTranslation;
                    await consumptionValues.FadeTo(1, 500, Easing.SinOut);
                }
                else
                {
                    await Task.Delay(1200);
                    amountValues.TranslationY = (double)_viewModel.HorizontalLineTranslation;
                    await amountValues.FadeTo(1, 500, Easing.SinOut);
                }
            });
        }

        private void ContainerGrid_SizeChanged(object sender, EventArgs e)
        {
            // The height is truncated before 40 is subtracted, so a height of 300.7 gives 260.
            if (_viewModel != null)
                _viewModel.MaxHeightRequest = (int)(sender as View).Height - 40;

        }

        private async void ConsumptionClicked(object sender, EventArgs args)
        {
            // A positive rate reads as a percentage increase. Zero or less shows the negated value
            // as a saving, so -12.34 gives "risparmiando 12.3%".
            await _viewModel.CurrentNavigation.NavigationStack.Last().DisplayAlert("Consumi", $"Hai consumato complessivamente {_viewModel.CurrentMonthConsumptionString} nel periodo, {(_viewModel.ConsumptionRate > 0 ? $"{_viewModel.ConsumptionRate.ToString("F1")}% in più" : $"risparmiando {(-_viewModel.ConsumptionRate).ToString("F1")}%")} rispetto allo stesso periodo dell’anno precedente ({_viewModel.FirstMonthConsumptionString})", "Ok");
        }

        private async void AmountClicked(object sender, EventArgs args)
        {
            // This follows the consumption alert's rate wording, with amounts formatted to two
            // decimals and a euro sign.
            await _viewModel.CurrentNavigation.NavigationStack.Last().DisplayAlert("Spesa", $"Hai speso complessivamente {_viewModel.CurrentMonthAmount.ToString("F2")}€ nel periodo, {(_viewModel.AmountRate > 0 ? $"{_viewModel.AmountRate.ToString("F1")}% in più" : $"risparmiando {(-_viewModel.AmountRate).ToString("F1")}%")} rispetto allo stesso periodo dell’anno precedente ({_viewModel.FirstMonthAmount.ToString("F2")}€)", "Ok");
        }
    }
}
