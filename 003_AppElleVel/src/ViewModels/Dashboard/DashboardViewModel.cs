/*
 * Builds a dashboard summary across gas, energy and telephone contracts. The constructor creates
 * one DashboardConsumptionViewModel per bill type, then either takes the given contracts or
 * fetches them. Assigning Contracts splits them by bill type, sets the autoread and unpaid-bill
 * flags and starts LoadAllUserServices. That method requests the supplies for all contracts and
 * loads each type's consumptions in parallel. It then picks the latest month with data, totals
 * that month against the same month a year earlier, and ends in CalculateGaugeChart, which turns
 * each type's share into ring segments and label angles. Network and server errors are shown as
 * alerts, and a 401 resets the user status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using App_ElleVel.Charts.Objects;
using App_ElleVel.Models;
using JalbeTra;
using SelleNo.Dto;
using ServiceStack;
using Xamarin.Forms;

namespace App_ElleVel.ViewModels.Dashboard
{
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Colour strings handed to each DashboardConsumptionViewModel; okRateColor is also the
        /// rate colour for a zero or negative change.
        /// </summary>
        const string offColor = "#60bee5";
        const string onColor = "#fff";
        const string okRateColor = "#5cffd8";
        const string koRateColor = "#ffcc78";
        const string switchOnColor = "#fff";
        const string switchOffColor = "#60bee5";
        const string monthTextColor = "#fff";

        /// <summary>
        /// Plain auto-properties without change notification; LoadAllUserServices raises their
        /// notifications itself once their data are loaded.
        /// </summary>
        public DashboardConsumptionViewModel GasViewModel { get; set; }
        public DashboardConsumptionViewModel EnergyViewModel { get; set; }
        public DashboardConsumptionViewModel TeleViewModel { get; set; }

        public List<int> Dots = new List<int> { 1, 2, 3, 4 };

        Thickness _gridButtonPadding;
        public Thickness GridButtonPadding
        {
            get { return _gridButtonPadding; }
            set
            {
                if (_gridButtonPadding != value)
                {
                    _gridButtonPadding = value;
                    RaisePropertyChanged(() => GridButtonPadding);
                }
            }
        }

        int _gridButtonheight;
        public int GridButtonHeight
        {
            get { return _gridButtonheight; }
            set
            {
                if (_gridButtonheight != value)
                {
                    _gridButtonheight = value;
                    RaisePropertyChanged(() => GridButtonHeight);
                }
            }
        }

        bool _animateGauge;
        /// <summary>
        /// Unlike most setters here, this one raises the notification on every assignment, even
        /// when the value has not changed.
        /// </summary>
        public bool AnimateGauge
        {
            get { return _animateGauge; }
            set
            {
                _animateGauge = value;
                RaisePropertyChanged(() => AnimateGauge);
            }
        }

        int _position;
        public int Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    RaisePropertyChanged(() => Position);
                }
            }
        }

        decimal _totalAmount;
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                if (_totalAmount != value)
                {
                    _totalAmount = value;
                    RaisePropertyChanged(() => TotalAmount);
                }
            }
        }

        decimal _previousTotalAmount;
        public decimal LastYearTotalAmount
        {
            get { return _previousTotalAmount; }
            set
            {
                if (_previousTotalAmount != value)
                {
                    _previousTotalAmount = value;
                    RaisePropertyChanged(() => LastYearTotalAmount);
                }
            }
        }

        decimal _totalAmountRate;
        /// <summary>
        /// Percentage change of TotalAmount against LastYearTotalAmount. A positive rate switches
        /// the colour to an amber value, and zero or a drop restores okRateColor; the colour is
        /// only recomputed when the rate itself changes.
        /// </summary>
        public decimal TotalAmountRate
        {
            get { return _totalAmountRate; }
            set
            {
                if (_totalAmountRate != value)
                {
                    _totalAmountRate = value;
                    RaisePropertyChanged(() => TotalAmountRate);

                    if (_totalAmountRate > 0)
                        TotalAmountRateColor = "#f5a623";
                    else
                        TotalAmountRateColor = okRateColor;
                }
            }
        }

        string _totalAmountRateColor = okRateColor;
        public string TotalAmountRateColor
        {
            get { return _totalAmountRateColor; }
            set
            {
                if (_totalAmountRateColor != value)
                {
                    _totalAmountRateColor = value;
                    RaisePropertyChanged(() => TotalAmountRateColor);
                }
            }
        }

        ObservableCollection<Segment> _segments;

        /// <summary>
        /// Replaced as a whole by CalculateGaugeChart; the setter notifies on every assignment.
        /// </summary>
        public ObservableCollection<Segment> Segments
        {
            get { return _segments; }
            set
            {
                _segments = value;
                RaisePropertyChanged(() => Segments);
            }
        }

        List<Models.Contract> _contracts;
        public List<Models.Contract> Contracts
        {
            get
            {
                return _contracts;
            }
            set
            {
                if (_contracts != value)
                {
                    _contracts = value;

                    // Each filter keeps only contracts of exactly that bill type, so a contract of
                    // any other type appears only in Contracts.
                    GasContracts = _contracts.Where(c => c.BillType == BillTypes.Gas).ToList();
                    EneContracts = _contracts.Where(c => c.BillType == BillTypes.Energy).ToList();
                    TeleContracts = _contracts.Where(c => c.BillType == BillTypes.Tele).ToList();

                    // Started without being awaited, so the two flags below are set and Contracts
                    // is notified before the supply request finishes. It reads Contracts, which
                    // already returns the new list because _contracts was assigned above.
                    LoadAllUserServices();
                    // True if at least one contract is due for an autoread; BillsToPay is true if
                    // at least one contract has unpaid bills. Both are false for an empty list.
                    IsTimeToAutoread = _contracts.Any(c => c.IsTimeToAutoread);
                    BillsToPay = _contracts.Any(c => !c.BillsPaid);

                    RaisePropertyChanged(() => Contracts);
                }
            }
        }

        List<Models.Contract> _gasContracts;
        public List<Models.Contract> GasContracts
        {
            get
            {
                return _gasContracts;
            }
            set
            {
                if (_gasContracts != value)
                {
                    _gasContracts = value;
                    RaisePropertyChanged(() => GasContracts);
                }
            }
        }

        List<Models.Contract> _eneContracts;
        public List<Models.Contract> EneContracts
        {
            get
            {
                return _eneContracts;
            }
            set
            {
                if (_eneContracts != value)
                {
                    _eneContracts = value;
                    RaisePropertyChanged(() => EneContracts);
                }
            }
        }

        List<Models.Contract> _teleContracts;
        public List<Models.Contract> TeleContracts
        {
            get
            {
                return _teleContracts;
            }
            set
            {
                if (_teleContracts != value)
                {
                    _teleContracts = value;
                    RaisePropertyChanged(() => TeleContracts);
                }
            }
        }

        DateTime _currentMonth;
        public DateTime CurrentMonth
        {
            get
            {
                return _currentMonth;
            }
            set
            {
                if (_currentMonth != value)
                {
                    _currentMonth = value;
                    RaisePropertyChanged(() => CurrentMonth);
                }
            }
        }

        float _gasAngle;
        public float GasAngle
        {
            get
            {
                return _gasAngle;
            }
            set
            {
                if (_gasAngle != value)
                {
                    _gasAngle = value;
                    RaisePropertyChanged(() => GasAngle);
                }
            }
        }

        float _eneAngle;
        public float EneAngle
        {
            get
            {
                return _eneAngle;
            }
            set
            {
                if (_eneAngle != value)
                {
                    _eneAngle = value;
                    RaisePropertyChanged(() => EneAngle);
                }
            }
        }

        float _teleAngle;
        public float TeleAngle
        {
            get
            {
                return _teleAngle;
            }
            set
            {
                if (_teleAngle != value)
                {
                    _teleAngle = value;
                    RaisePropertyChanged(() => TeleAngle);
                }
            }
        }

        bool _isTimeToAutoread;
        public bool IsTimeToAutoread
        {
            get { return _isTimeToAutoread; }
            set
            {
                if (_isTimeToAutoread != value)
                {
                    _isTimeToAutoread = value;
                    RaisePropertyChanged(() => IsTimeToAutoread);
                }
            }
        }

        bool _billsToPay;
        public bool BillsToPay
        {
            get { return _billsToPay; }
            set
            {
                if (_billsToPay != value)
                {
                    _billsToPay = value;
                    RaisePropertyChanged(() => BillsToPay);
                }
            }
        }

        /// <summary>
        /// CurrentMonth starts one month before now and keeps that value unless LoadAllUserServices
        /// finds consumption data. Initialize is called without await, so the constructor returns
        /// before contracts are loaded.
        /// </summary>
        public DashboardViewModel(Xamarin.Forms.INavigation navigation, List<Models.Contract> contracts = null)
        {
            CurrentNavigation = navigation;
            Position = 0;
            CurrentMonth = DateTime.Now.AddMonths(-1);

            Initialize(contracts);
        }

        /// <summary>
        /// The child view models must exist before Contracts is assigned, because the Contracts
        /// setter starts LoadAllUserServices, which uses all three. A null list triggers a server
        /// fetch; a given list, even an empty one, is used directly.
        /// </summary>
        async Task Initialize(List<Models.Contract> contracts)
        {
            GasViewModel = new DashboardConsumptionViewModel(offColor, onColor, okRateColor, koRateColor, switchOnColor, switchOffColor, monthTextColor, BillTypes.Gas, true)
            {
                CurrentNavigation = this.CurrentNavigation
            };
            EnergyViewModel = new DashboardConsumptionViewModel(offColor, onColor, okRateColor, koRateColor, switchOnColor, switchOffColor, monthTextColor, BillTypes.Energy, true)
            {
                CurrentNavigation = this.CurrentNavigation
            };
            TeleViewModel = new DashboardConsumptionViewModel(offColor, onColor, okRateColor, koRateColor, switchOnColor, switchOffColor, monthTextColor, BillTypes.Tele, true)
            {
                CurrentNavigation = this.CurrentNavigation
            };

            if (contracts == null)
                await LoadContracts();
            else
                Contracts = contracts;
        }

        private async Task LoadAllUserServices()
        {
            IsLoading = true;
            try
            {
                // Sends one entry per contract keyed by CodCliente; ToDictionary throws if two
                // contracts share a CodCliente, and that exception reaches the last catch and is
                // rethrown.
                var response = await App.ServiceManager.Client.PostAsync<GetAllSuppliesBaseResponse>(new GetAllSuppliesBase
                {
                    ContractsInfo = Contracts.ToDictionary(c => c.CodCliente, c => c.BillType),
                });

                // With no supplies returned, the child view models, the totals and the gauge keep
                // their previous values.
                if (response.Supplies != null && response.Supplies.Any())
                {
                    // Each child gets only the service codes of its own bill type, possibly an
                    // empty list.
                    GasViewModel.AvailableSupplies = response.Supplies.Where(s => s.BillType == BillTypes.Gas).Select(c => c.CodServizio).ToList();
                    EnergyViewModel.AvailableSupplies = response.Supplies.Where(s => s.BillType == BillTypes.Energy).Select(c => c.CodServizio).ToList();
                    TeleViewModel.AvailableSupplies = response.Supplies.Where(s => s.BillType == BillTypes.Tele).Select(c => c.CodServizio).ToList();

                    // The three loads run concurrently, and all must finish before Periods,
                    // ConsumptionsAvailable and the amounts are read below.
                    await Task.WhenAll(GasViewModel.LoadConsumptions(GasViewModel.AvailableSupplies, CurrentMonth, 0, BillTypes.Gas),
                                       EnergyViewModel.LoadConsumptions(EnergyViewModel.AvailableSupplies, CurrentMonth, 0, BillTypes.Energy),
                                       TeleViewModel.LoadConsumptions(TeleViewModel.AvailableSupplies, CurrentMonth, 0, BillTypes.Tele));

                    // This takes the latest period across the services that have consumptions. A
                    // service without data contributes 0 ticks; if no service has data,
                    // CurrentMonth keeps its value.
                    if (GasViewModel.ConsumptionsAvailable || EnergyViewModel.ConsumptionsAvailable || TeleViewModel.ConsumptionsAvailable)
                        CurrentMonth = new DateTime(Math.Max(new DateTime(Math.Max(GasViewModel.ConsumptionsAvailable == false ? 0 : GasViewModel.Periods.Max().Ticks,
                                                                                   EnergyViewModel.ConsumptionsAvailable == false ? 0 : EnergyViewModel.Periods.Max().Ticks)).Ticks,
                                                            TeleViewModel.ConsumptionsAvailable == false ? 0 : TeleViewModel.Periods.Max().Ticks));

                    // A type counts only if its latest period is the chosen month. Example: gas
                    // latest in March with 60 and energy latest in February with 40 give
                    // CurrentMonth March and TotalAmount 60.
                    TotalAmount = (GasViewModel.ConsumptionsAvailable && GasViewModel.Periods.Max() == CurrentMonth ? GasViewModel.CurrentMonthAmount : 0) +
                                  (EnergyViewModel.ConsumptionsAvailable && EnergyViewModel.Periods.Max() == CurrentMonth ? EnergyViewModel.CurrentMonthAmount : 0) +
                                  (TeleViewModel.ConsumptionsAvailable && TeleViewModel.Periods.Max() == CurrentMonth ? TeleViewModel.CurrentMonthAmount : 0);

                    DateTime previousYear = CurrentMonth.AddMonths(-12);
                    // Each type adds its FirstMonthAmount only when its earliest period is exactly
                    // twelve months before CurrentMonth; with CurrentMonth in March, a type whose
                    // periods start in the previous March counts, and one starting later adds 0.
                    LastYearTotalAmount = (GasViewModel.ConsumptionsAvailable && GasViewModel.Periods.Min() == previousYear ? GasViewModel.FirstMonthAmount : 0) +
                                          (EnergyViewModel.ConsumptionsAvailable && EnergyViewModel.Periods.Min() == previousYear ? EnergyViewModel.FirstMonthAmount : 0) +
                                          (TeleViewModel.ConsumptionsAvailable && TeleViewModel.Periods.Min() == previousYear ? TeleViewModel.FirstMonthAmount : 0);

                    // Example: 200 last year and 250 now give 50 / 2 = 25 percent. With nothing
                    // last year the rate is 0 instead of a division by zero.
                    TotalAmountRate = LastYearTotalAmount > 0 ? (TotalAmount - LastYearTotalAmount) / (LastYearTotalAmount / 100) : 0;

                    // The child view model properties don't notify on their own, so bindings are
                    // told here that their contents changed.
                    RaisePropertyChanged(() => GasViewModel);
                    RaisePropertyChanged(() => EnergyViewModel);
                    RaisePropertyChanged(() => TeleViewModel);

                    // Runs last because it reads TotalAmount and CurrentMonth, which are set
                    // above.
                    CalculateGaugeChart();
                }
            }
            catch (WebException)
            {
                // A timeout or any other network failure is shown to the user.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException wex)
            {
                // A 401 calls App.ResetUserStatus instead of showing an alert; any other status
                // shows the server's message.
                if (wex.StatusCode == 401)
                    App.ResetUserStatus();
                else
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", wex.Message, "Ok");
            }
            catch (Exception)
            {

                // Any other exception is rethrown unchanged and leaves the method before IsLoading
                // is reset.
                throw;
            }

            // Reached after success, after an empty supply list and after a handled web or service
            // failure.
            IsLoading = false;
        }

        /// <summary>
        /// Fetches the user's contracts and assigns them through the Contracts setter, which starts
        /// the supply and consumption load. An empty response leaves Contracts as it was. Each DTO
        /// is mapped to Models.Contract with ServiceStack's ConvertTo, which copies matching
        /// properties.
        /// </summary>
        public async Task LoadContracts()
        {
            try
            {
                IsLoading = true;
                var response = await App.ServiceManager.Client.PostAsync<UserContractsResponse>(new UserContracts());

                if (response.Contracts.Any())
                {
                    Contracts = response.Contracts.ConvertAll(x => x.ConvertTo<Models.Contract>());
                }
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
        /// Splits a 360-degree ring among the three types in proportion to this month's amounts,
        /// with a 5-degree transparent gap after each drawn segment. Example: gas 60 and energy 40,
        /// both current, give offset 10 and 350 degrees to share. Gas sweeps 210 from 0, a gap runs
        /// to 215, energy sweeps 140 to 355, and its gap closes the ring at 360.
        /// </summary>
        private void CalculateGaugeChart()
        {
            var _gaugeSegments = new List<Segment>();
            int offset = 0;

            // Reserves one 5-degree gap for each type with a positive amount in CurrentMonth, the
            // same types that get a segment below.
            if (GasViewModel.CurrentMonthAmount > 0 && GasViewModel.Periods != null && GasViewModel.Periods.Max() == CurrentMonth)
                offset += 5;

            if (EnergyViewModel.CurrentMonthAmount > 0 && EnergyViewModel.Periods != null && EnergyViewModel.Periods.Max() == CurrentMonth)
                offset += 5;

            if (TeleViewModel.CurrentMonthAmount > 0 && TeleViewModel.Periods != null && TeleViewModel.Periods.Max() == CurrentMonth)
                offset += 5;

            var angle = 360 - offset;
            var startAngle = 0f;
            // A type's share is zero when the total is zero or its latest period isn't
            // CurrentMonth; a zero share draws no segment and leaves that type's label angle
            // unchanged.
            decimal gasAngle = TotalAmount > 0 && GasViewModel.Periods != null && GasViewModel.Periods.Max() == CurrentMonth ? angle * GasViewModel.CurrentMonthAmount / TotalAmount : 0;
            decimal eneAngle = TotalAmount > 0 && EnergyViewModel.Periods != null && EnergyViewModel.Periods.Max() == CurrentMonth ? angle * EnergyViewModel.CurrentMonthAmount / TotalAmount : 0;
            decimal teleAngle = TotalAmount > 0 && TeleViewModel.Periods != null && TeleViewModel.Periods.Max() == CurrentMonth ? angle * TeleViewModel.CurrentMonthAmount / TotalAmount : 0;

            if (gasAngle > 0)
            {
                // The label angle is the middle of the segment, half its sweep, snapped to 30 when
                // it falls in (30, 90] and to 150 in (90, 150]. With the 210-degree gas sweep
                // above, the middle 105 becomes 150.
                if ((float)gasAngle / 2 > 30 && (float)gasAngle / 2 <= 90)
                    GasAngle = 30;
                else if ((float)gasAngle / 2 > 90 && (float)gasAngle / 2 <= 150)
                    GasAngle = 150;
                else
                    GasAngle = (float)gasAngle / 2;

                // gas
                _gaugeSegments.Add(new Segment { Color = Color.FromHex("93d0f6"), StrokeWidth = 5, SweepAngle = (float)gasAngle, StartAngle = startAngle });
                _gaugeSegments.Add(new Segment { Color = Color.Transparent, StrokeWidth = 5, SweepAngle = 5, StartAngle = startAngle + (float)gasAngle });
                // Moves past the segment and its gap, so the next type starts after both.
                startAngle += (float)gasAngle + 5;
            }

            if (eneAngle > 0)
            {
                // Energy and telephone add startAngle to find their middle and also snap (210,
                // 270] to 210 and (270, 330] to 330. In the example the energy middle is 215 + 70
                // = 285, so EneAngle becomes 330. Middles in (150, 210] or above 330 are kept as
                // computed.
                if ((float)eneAngle / 2 + startAngle > 30 && (float)eneAngle / 2 + startAngle <= 90)
                    EneAngle = 30;
                else if ((float)eneAngle / 2 + startAngle > 90 && (float)eneAngle / 2 + startAngle <= 150)
                    EneAngle = 150;
                else if ((float)eneAngle / 2 + startAngle > 210 && (float)eneAngle / 2 + startAngle <= 270)
                    EneAngle = 210;
                else if ((float)eneAngle / 2 + startAngle > 270 && (float)eneAngle / 2 + startAngle <= 330)
                    EneAngle = 330;
                else
                    EneAngle = (float)eneAngle / 2 + startAngle;

                // energy
                _gaugeSegments.Add(new Segment { Color = Color.FromHex("f9a01b"), StrokeWidth = 5, SweepAngle = (float)eneAngle, StartAngle = startAngle });
                _gaugeSegments.Add(new Segment { Color = Color.Transparent, StrokeWidth = 5, SweepAngle = 5, StartAngle = startAngle + (float)eneAngle });
                startAngle += (float)eneAngle + 5;
            }

            if (teleAngle > 0)
            {
                if ((float)teleAngle / 2 + startAngle > 30 && (float)teleAngle / 2 + startAngle <= 90)
                    TeleAngle = 30;
                else if ((float)teleAngle / 2 + startAngle > 90 && (float)teleAngle / 2 + startAngle <= 150)
                    TeleAngle = 150;
                else if ((float)teleAngle / 2 + startAngle > 210 && (float)teleAngle / 2 + startAngle <= 270)
                    TeleAngle = 210;
                else if ((float)teleAngle / 2 + startAngle > 270 && (float)teleAngle / 2 + startAngle <= 330)
                    TeleAngle = 330;
                else
                    TeleAngle = (float)teleAngle / 2 + startAngle;

                // telephone
                _gaugeSegments.Add(new Segment { Color = Color.FromHex("f47736"), StrokeWidth = 5, SweepAngle = (float)teleAngle, StartAngle = startAngle });
                // The telephone gap is added, but startAngle isn't advanced, since nothing is
                // drawn after it.
                _gaugeSegments.Add(new Segment { Color = Color.Transparent, StrokeWidth = 5, SweepAngle = 5, StartAngle = startAngle + (float)teleAngle });
            }

            // Publishes the finished list in one assignment, so the view receives a single
            // Segments change.
            Segments = new ObservableCollection<Segment>(_gaugeSegments);
        }
    }
}
