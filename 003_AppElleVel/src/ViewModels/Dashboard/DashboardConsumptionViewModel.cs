/*
 * Drives a dashboard consumption view that moves month by month. Each of two commands picks the
 * month before or after the last loaded period, then reloads consumption in the background.
 * AvailableSupplies, CurrentMonth and the inherited BillType are the inputs of each load. Once the
 * data arrives, the view is told to replay its animation and re-read ShowConsumption.
 */
using App_ElleVel.ViewModels.Consumptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using JalbeTra;

namespace App_ElleVel.ViewModels.Dashboard
{
    public class DashboardConsumptionViewModel : BaseConsumptionDetailViewModel
    {
        private List<int> _availableSupplies;
        public List<int> AvailableSupplies
        {
            get { return _availableSupplies; }
            set
            {
                if (_availableSupplies != value)
                {
                    _availableSupplies = value;
                    RaisePropertyChanged(() => AvailableSupplies);
                }
            }
        }

        private DateTime _currentMonth;
        public DateTime CurrentMonth
        {
            get { return _currentMonth; }
            set
            {
                if (_currentMonth != value)
                {
                    _currentMonth = value;
                    RaisePropertyChanged(() => CurrentMonth);
                }
            }
        }

        private Command _lowMonth;
        public Command LowMonth
        {
            get
            {
                // The command parameter is ignored. The month is one before the last entry of
                // Periods, or one before the current date when Periods is null or empty.
                return _lowMonth ?? (_lowMonth = new Command<string>(sender =>
                {
                    CurrentMonth = Periods != null && Periods.Any() ? Periods.Last().AddMonths(-1) : DateTime.Now.AddMonths(-1);
                    // The work is started without being awaited, so the command returns at once
                    // while IsLoading stays true until LoadConsumptions finishes on a thread-pool
                    // thread.
                    Task.Run(async () =>
                    {
                        IsLoading = true;
                        await LoadConsumptions(AvailableSupplies, CurrentMonth, 0, BillType);
                        // ReAnimate is toggled rather than set, so every load produces a property
                        // change whatever its previous value was.
                        ReAnimate = !ReAnimate;
                        RaisePropertyChanged(() => ShowConsumption);
                        IsLoading = false;
                    });
                }));
            }
        }


        private Command _raiseMonth;
        public Command RaiseMonth
        {
            get
            {
                // Mirror of LowMonth, stepping one month forward from the last period, or from now
                // when there are no periods.
                return _raiseMonth ?? (_raiseMonth = new Command<string>(sender =>
                {
                    CurrentMonth = Periods != null && Periods.Any() ? Periods.Last().AddMonths(1) : DateTime.Now.AddMonths(1);
                    Task.Run(async () =>
                    {
                        IsLoading = true;
                        await LoadConsumptions(AvailableSupplies, CurrentMonth, 0, BillType);
                        ReAnimate = !ReAnimate;
                        RaisePropertyChanged(() => ShowConsumption);
                        IsLoading = false;
                    });
                }));
            }
        }

        public DashboardConsumptionViewModel(string offColor, string onColor, string okRateColor, string koRateColor,
                                              string switchOnColor, string switchOffColor, string monthTextColor, BillTypes billtype, bool isLightStyle)
          : base(offColor, onColor, okRateColor, koRateColor, switchOnColor, switchOffColor, monthTextColor, billtype, isLightStyle)
        {
            // Consumption is shown from construction, before any month has been loaded.
            ShowConsumption = true;
        }
    }
}
