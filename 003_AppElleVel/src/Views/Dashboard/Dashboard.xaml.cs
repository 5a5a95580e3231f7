/*
 * Code-behind for the dashboard page: it builds a DashboardViewModel, sizes the grid buttons by
 * screen density, fills a four-slide consumption carousel and sends button taps to other pages.
 * Both constructors go through Initialize, which wires one-shot MessagingCenter handlers that
 * consumptionCarousel_CurrentItemChanged later triggers to restart each slide's animation.
 * OnAppearing reloads contracts only while App.UpdateDasboard is set, and then shows the main
 * offer while App.MainOfferShown is still false.
 */
using System;
using System.Collections.Generic;
using App_ElleVel.CustomRenderer;
using App_ElleVel.ViewModels.Bills;
using App_ElleVel.ViewModels.Dashboard;
using App_ElleVel.ViewModels.Offers;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.Consumptions;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Views.Offers;
using App_ElleVel.Views.Supports;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Threading.Tasks;
using App_ElleVel.Models;

namespace App_ElleVel.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : ContentPage
    {
        /// <summary>
        /// Set once in Initialize and used as the BindingContext; every handler below reads the
        /// same instance.
        /// </summary>
        DashboardViewModel _viewModel;

        public Dashboard()
        {
            Initialize();
        }

        public Dashboard(List<Contract> contracts)
        {
            Initialize(contracts);
        }

        /// <summary>
        /// contracts is null when the parameterless constructor is used. Clearing
        /// App.UpdateDasboard first stops the page's first OnAppearing from reloading contracts the
        /// view model was just built with.
        /// </summary>
        void Initialize(List<Contract> contracts = null)
        {
            App.UpdateDasboard = false;

            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel =
                new DashboardViewModel(Navigation,contracts);

            InitializeComponent();

            // Each slide carries the same view model paired with an index from 1 to 4; the index
            // picks the slide's message and dot image in consumptionCarousel_CurrentItemChanged.
            consumptionCarousel.ItemsSource = new List<Tuple<int,DashboardViewModel>>
            {
                new Tuple<int, DashboardViewModel>(1,_viewModel),
                new Tuple<int, DashboardViewModel>(2, _viewModel),
                new Tuple<int, DashboardViewModel>(3, _viewModel),
                new Tuple<int, DashboardViewModel>(4, _viewModel) 
            };
            consumptionCarousel.Position = _viewModel.Position;

            // Example: a phone with density 1.5 gets 40-wide evidence icons, 90-high buttons and
            // vertical padding of 10.
            if (App.DeviceDensity > 0 && App.DeviceDensity < 2 && Device.Idiom != TargetIdiom.Tablet)
            {
                evidenceBill.WidthRequest = 40;
                evidenceAutoRead.WidthRequest = 40;
                _viewModel.GridButtonHeight = 90;
                _viewModel.GridButtonPadding = new Thickness(0,10);
            }
            else if (App.DeviceDensity >= 2 && App.DeviceDensity < 4 && Device.Idiom != TargetIdiom.Tablet|| Device.RuntimePlatform == "iOS" && App.DeviceHeight <= 568)
            {
                // Since && binds tighter than ||, this branch takes a non-tablet with density from
                // 2 up to below 4, or any iOS device with height 568 or less whatever its density
                // or idiom, unless the first branch already matched.
                _viewModel.GridButtonPadding = new Thickness(0,15);
                _viewModel.GridButtonHeight = 100;
            }
            else
            {
                // Reached by tablets that are not short iOS screens, and by density 0 or 4 and
                // above; a density-3 Android tablet, for example, gets 120-high buttons.
                _viewModel.GridButtonPadding = new Thickness(0,20);
                _viewModel.GridButtonHeight = 120;
            }

            // Each handler unsubscribes itself on its first message, so each slide's ReAnimate
            // toggle and change notification run at most once per page instance. Later visits to
            // that slide send messages that no handler receives.
            MessagingCenter.Subscribe<DashboardViewModel>(this, "GasBindCtxChange", (sender) =>
            {
                MessagingCenter.Unsubscribe<DashboardViewModel>(this, "GasBindCtxChange");
                _viewModel.GasViewModel.ReAnimate = !_viewModel.GasViewModel.ReAnimate;
                _viewModel.GasViewModel.RaiseShowConsumptionChange();
            });

            MessagingCenter.Subscribe<DashboardViewModel>(this, "EneBindCtxChange", (sender) =>
            {
                MessagingCenter.Unsubscribe<DashboardViewModel>(this, "EneBindCtxChange");
                _viewModel.EnergyViewModel.ReAnimate = !_viewModel.EnergyViewModel.ReAnimate;
                _viewModel.EnergyViewModel.RaiseShowConsumptionChange();
            });

            MessagingCenter.Subscribe<DashboardViewModel>(this, "TeleBindCtxChange", (sender) =>
            {
                MessagingCenter.Unsubscribe<DashboardViewModel>(this, "TeleBindCtxChange");
                _viewModel.TeleViewModel.ReAnimate = !_viewModel.TeleViewModel.ReAnimate;
                _viewModel.TeleViewModel.RaiseShowConsumptionChange();
            });

            BindingContext = _viewModel;
        }



        /// <summary>
        /// Contracts load before the offer check. The flag is cleared only after LoadContracts
        /// completes, so an exception there leaves it set and the next OnAppearing tries again.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (App.UpdateDasboard)
            {
                await _viewModel.LoadContracts();
                App.UpdateDasboard = false;
            }
            if (!App.MainOfferShown)
            {
                await LoadMainOffer();
            }

        }

        async Task LoadMainOffer()
        {
            // The offer is shown three seconds after the page appears. MainOfferShown is set before
            // the wait, so an OnAppearing during those three seconds starts no second load.
            App.MainOfferShown = true;
            await Task.Delay(3000);
            new OffersViewModel(true,this);
        }

        async void GoToContractsClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new ContractsList(_viewModel.Contracts));
        }


        private async void GoToBillsClicked(object sender, EventArgs e)
        {
            // With unpaid bills the user confirms first and Annulla leaves the page as it is;
            // without them AllBills opens directly.
            if (_viewModel.BillsToPay)
            {
                var go = await DisplayAlert("Bollette insolute", "Ci sono bollette da saldare, continua per visualizzarle e pagare on-line", "Continua", "Annulla");
                if (go)
                {
                    await Navigation.PushAsync(new AllBills());
                }                
            }
            else
            {
                await Navigation.PushAsync(new AllBills());
            }
        }

        void GoToConsumptionsClicked(object sender, EventArgs args)
        {
            // The focus call is posted to the main thread rather than made inside the handler.
            Device.BeginInvokeOnMainThread(() => contracts.Focus());
        }


        private async void OnContractChanged(object sender, EventArgs e)
        {
            // A picker holding exactly one contract and no selection gets index 0, so the check
            // below opens that contract; with two or more items and no selection nothing happens.
            if ((sender as CustomPicker).SelectedIndex < 0 && (sender as CustomPicker).ItemsSource.Count == 1)
            {
                (sender as CustomPicker).SelectedIndex = 0;
            }

            if ((sender as CustomPicker).SelectedIndex >= 0)
            {
                var item = (Contract)(sender as CustomPicker).ItemsSource[(sender as CustomPicker).SelectedIndex];
                // The ContractDetail flags here are (true, false); the autoread path passes
                // (false, true).
                await Navigation.PushAsync(new ContractDetail(item, true, false));
            }
        }

        async void GoToAutoreadClicked(object sender, EventArgs args)
        {
            if (_viewModel.IsTimeToAutoread)
            {
                var go = await DisplayAlert("Esegui autolettura!", "L'autolettura ti consente di avere una bolletta sempre aderente ai tuoi consumi. E' il momento di eseguire l'autolettura dei tuoi contatori gas", "Continua", "Annulla");
                if (go)
                {
                    // First needs at least one contract with IsTimeToAutoread, which
                    // _viewModel.IsTimeToAutoread is expected to guarantee.
                    var contract = _viewModel.Contracts.Where(c => c.IsTimeToAutoread).First();
                    await Navigation.PushAsync(new ContractDetail(contract, false, true));
                }
            }
            else
            {
                // The gas contract with the earliest reading-window start is shown.
                // AutoReadPeriodStart and AutoReadPeriodEnd are read through .Value, so only
                // contracts with both set are considered.
                var last = _viewModel.GasContracts.Where(c => c.AutoReadPeriodStart.HasValue && c.AutoReadPeriodEnd.HasValue).OrderBy(c => c.AutoReadPeriodStart).FirstOrDefault();
                // last is null when no gas contract has both window dates; both dates are shown in
                // dd/MM/yyyy form.
                if (last != null)
                {
                    await DisplayAlert("Autolettura",
                        $"Il prossimo periodo utile per inserire l'autolettura sarà dal {last.AutoReadPeriodStart.Value.ToString("dd/MM/yyyy")} al {last.AutoReadPeriodEnd.Value.ToString("dd/MM/yyyy")}.", "Ok");
                }
                else
                {
                    await DisplayAlert("Autolettura", $"In questo momento non sono presenti servizi su cui effettuare un'autolettura", "Ok");
                }
            }
        }


        async void GoToNewsClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new NewsWebView());
        }

        async void MondoDallerixClicked(object sender, EventArgs args)
        {
            // The page opens modally inside its own navigation page, so it gets a separate
            // navigation stack with the given bar colors.
            await Navigation.PushModalAsync(new BlueNavigationPage(new DallerixApps())
            {
                BarBackgroundColor = Color.FromHex("0d8abe"),
                BarTextColor = Color.White
            });
        }

        async void GoToOfferteClicked(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new OffersList());
        }

        /// <summary>
        /// Items that are not an int/view-model tuple are ignored. Example: slide 3 sends
        /// EneBindCtxChange and shows SliderDots3.png. Slide 1 sends nothing but still sets its
        /// dots, and any index outside 1 to 4 falls back to SliderDots1.png.
        /// </summary>
        void consumptionCarousel_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            var item = e.CurrentItem as Tuple<int, DashboardViewModel>;
            if (item != null)
            {
                switch (item.Item1)
                {
                    case 1:
                        break;
                    case 2:
                        MessagingCenter.Send(_viewModel, "GasBindCtxChange");
                        break;
                    case 3:
                        MessagingCenter.Send(_viewModel, "EneBindCtxChange");
                        break;
                    case 4:
                        MessagingCenter.Send(_viewModel, "TeleBindCtxChange");
                        break;
                    default:
                        Puntini.Source = $"SliderDots1.png";
                        return;
                }
                Puntini.Source = $"SliderDots{item.Item1}.png";
            }
            
        }
    }
}
