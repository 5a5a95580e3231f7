using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using JalbeTra;
using SelleNo.Dto;
using ServiceStack;
using Xamarin.Forms;

namespace App_ElleVel.ViewModels.Consumptions
{
    /// <summary>
    /// Base of the consumption charts. It loads thirteen months of consumptions ending at the
    /// chosen month, summed over one or more services, and exposes the bars, the chosen month
    /// against the same month a year earlier, and the colours of the chart and its toggles.
    /// AvailableSupplies, CurrentMonth and the month commands belong to each subclass.
    /// </summary>
    public class BaseConsumptionDetailViewModel : BaseViewModel
    {
        readonly string _offColor;
        readonly string _onColor;
        readonly string _okRateColor;
        readonly string _koRateColor;
        readonly string _switchOnColor;
        readonly string _switchOffColor;

        // The thirteen monthly sums, in the order of Periods.
        List<Models.Consumption> _consumptions = new List<Models.Consumption>();

        public BaseConsumptionDetailViewModel(string offColor, string onColor, string okRateColor, string koRateColor,
                                              string switchOnColor, string switchOffColor, string monthTextColor, BillTypes billType, bool isLightStyle)
        {
            _offColor = offColor;
            _onColor = onColor;
            _okRateColor = okRateColor;
            _koRateColor = koRateColor;
            _switchOnColor = switchOnColor;
            _switchOffColor = switchOffColor;
            MonthTextColor = monthTextColor;
            BillType = billType;
            IsLightStyle = isLightStyle;
        }

        public BillTypes BillType { get; }

        /// <summary>
        /// True on the dashboard's blue background (white text), false on the light detail page.
        /// </summary>
        public bool IsLightStyle { get; }

        public string MonthTextColor { get; }

        // The bars are 12 wide, so half of that rounds their ends.
        public float CornerRadius => 6;

        // The two compared months, the first and the last bar, stand out from the months between.
        public string EndsConsumptionColor => _onColor;
        public string ConsumptionColor => _offColor;

        // The active tab takes the "on" colour; each tab's label takes the other tab's colour.
        public string ConsumptionSwitch => ShowConsumption ? _switchOnColor : _switchOffColor;
        public string AmountSwitch => ShowConsumption ? _switchOffColor : _switchOnColor;

        // The rate badges: a rise against last year gets the warning colour, as on the dashboard.
        public string ConsumptionSwitchBckg => ConsumptionRate > 0 ? _koRateColor : _okRateColor;
        public string AmountSwitchBckg => AmountRate > 0 ? _koRateColor : _okRateColor;

        /// <summary>
        /// Thirteen ascending months, each on its first day: [0] is the same month a year before
        /// the chosen one, [12] the chosen one.
        /// </summary>
        public List<DateTime> Periods { get; private set; }

        /// <summary>
        /// True when at least one service returned one of the thirteen periods.
        /// </summary>
        public bool ConsumptionsAvailable { get; private set; }

        public decimal CurrentMonthAmount { get; private set; }
        public decimal FirstMonthAmount { get; private set; }
        public decimal ConsumptionRate { get; private set; }
        public decimal AmountRate { get; private set; }
        public string CurrentMonthConsumptionString { get; private set; }
        public string FirstMonthConsumptionString { get; private set; }

        /// <summary>
        /// One height per period, scaled so the largest shown value is MaxHeightRequest high.
        /// </summary>
        public List<double> BarsHeightRequest { get; private set; }

        /// <summary>
        /// Vertical shift that puts the rate badge on top of the last bar.
        /// </summary>
        public double HorizontalLineTranslation { get; private set; }

        int _maxHeightRequest;
        public int MaxHeightRequest
        {
            get { return _maxHeightRequest; }
            set
            {
                if (_maxHeightRequest != value)
                {
                    _maxHeightRequest = value;
                    RaisePropertyChanged(() => MaxHeightRequest);
                    CalculateBars();
                }
            }
        }

        bool _reAnimate;
        public bool ReAnimate
        {
            get { return _reAnimate; }
            set
            {
                if (_reAnimate != value)
                {
                    _reAnimate = value;
                    RaisePropertyChanged(() => ReAnimate);
                }
            }
        }

        bool _showConsumption;
        /// <summary>
        /// True shows the consumptions, false the amounts spent.
        /// </summary>
        public bool ShowConsumption
        {
            get { return _showConsumption; }
            set
            {
                if (_showConsumption != value)
                {
                    _showConsumption = value;
                    RaisePropertyChanged(() => ConsumptionSwitch);
                    RaisePropertyChanged(() => AmountSwitch);
                    // The bars are rebuilt before the change is announced, so the grid places its
                    // badge with the new HorizontalLineTranslation.
                    CalculateBars();
                    RaisePropertyChanged(() => ShowConsumption);
                }
            }
        }

        Command _showValuesCommand;
        /// <summary>
        /// The parameter is "true" for consumptions and "false" for amounts; the bars grow again.
        /// </summary>
        public Command ShowValuesCommand
        {
            get
            {
                return _showValuesCommand ?? (_showValuesCommand = new Command<string>(showConsumption =>
                {
                    ShowConsumption = bool.Parse(showConsumption);
                    ReAnimate = !ReAnimate;
                }));
            }
        }

        /// <summary>
        /// Re-announces ShowConsumption without changing it, so the grid shows its badge again.
        /// </summary>
        public void RaiseShowConsumptionChange()
        {
            RaisePropertyChanged(() => ShowConsumption);
        }

        public async Task LoadConsumptions(List<int> codServizi, DateTime month, int codCliente, BillTypes type)
        {
            IsLoading = true;
            try
            {
                // For example, month March 2024 gives March 2023 to March 2024.
                var lastPeriod = new DateTime(month.Year, month.Month, 1);
                var periods = Enumerable.Range(0, 13).Select(i => lastPeriod.AddMonths(i - 12)).ToList();
                var consumptions = periods.Select(p => new Models.Consumption()).ToList();
                var available = false;

                // Each service is asked on its own; its months are added into the same sums.
                foreach (var codServizio in codServizi)
                {
                    var response = await App.ServiceManager.Client.PostAsync<GetMonthlyConsumptionResponse>(new GetMonthlyConsumption
                    {
                        CodServizio = codServizio,
                        Period = month,
                        CodCliente = codCliente,
                        BillType = type,
                        FetchWithNoData = true
                    });

                    if (response.Consumptions == null)
                        continue;

                    foreach (var consumption in response.Consumptions)
                    {
                        var index = periods.FindIndex(p => p.Year == consumption.Key.Year && p.Month == consumption.Key.Month);
                        if (index < 0)
                            continue;

                        available = true;
                        consumptions[index].Total += consumption.Value.Total;
                        consumptions[index].TotalAmount += consumption.Value.TotalAmount;
                    }
                }

                var first = consumptions.First();
                var current = consumptions.Last();

                _consumptions = consumptions;
                Periods = periods;
                ConsumptionsAvailable = available;
                CurrentMonthAmount = current.TotalAmount;
                FirstMonthAmount = first.TotalAmount;
                // Percentage change against the same month a year earlier, as the dashboard's
                // TotalAmountRate: 120 against 100 gives 20; nothing a year earlier gives 0.
                ConsumptionRate = first.Total > 0 ? (current.Total - first.Total) / (first.Total / 100) : 0;
                AmountRate = first.TotalAmount > 0 ? (current.TotalAmount - first.TotalAmount) / (first.TotalAmount / 100) : 0;
                // Gas is measured in standard cubic metres, electricity and district heating in
                // kWh. The unit follows the view model's own type.
                var unit = BillType == BillTypes.Gas ? "Smc" : "kWh";
                CurrentMonthConsumptionString = $"{current.Total:0.##} {unit}";
                FirstMonthConsumptionString = $"{first.Total:0.##} {unit}";

                RaisePropertyChanged(() => Periods);
                RaisePropertyChanged(() => ConsumptionsAvailable);
                RaisePropertyChanged(() => CurrentMonthAmount);
                RaisePropertyChanged(() => FirstMonthAmount);
                RaisePropertyChanged(() => ConsumptionRate);
                RaisePropertyChanged(() => AmountRate);
                RaisePropertyChanged(() => ConsumptionSwitchBckg);
                RaisePropertyChanged(() => AmountSwitchBckg);
                RaisePropertyChanged(() => CurrentMonthConsumptionString);
                RaisePropertyChanged(() => FirstMonthConsumptionString);
                CalculateBars();
            }
            catch (WebException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException wex)
            {
                if (wex.StatusCode == 401)
                    App.ResetUserStatus();
                else
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", wex.Message, "Ok");
            }
            catch (Exception)
            {

                throw;
            }

            IsLoading = false;
        }

        /// <summary>
        /// Scales the shown values (consumptions or amounts) to MaxHeightRequest. For example, with
        /// a largest value of 200 and MaxHeightRequest 100, a value of 50 gets a 25 high bar.
        /// </summary>
        void CalculateBars()
        {
            var values = _consumptions.Select(c => ShowConsumption ? c.Total : c.TotalAmount).ToList();
            var max = values.Any() ? values.Max() : 0;

            BarsHeightRequest = values.Select(v => max > 0 ? (double)(v / max) * MaxHeightRequest : 0).ToList();
            // The badge is bottom-aligned in the bar row, so it moves up by the last bar's height.
            HorizontalLineTranslation = -BarsHeightRequest.LastOrDefault();

            RaisePropertyChanged(() => BarsHeightRequest);
            RaisePropertyChanged(() => HorizontalLineTranslation);
        }
    }
}
