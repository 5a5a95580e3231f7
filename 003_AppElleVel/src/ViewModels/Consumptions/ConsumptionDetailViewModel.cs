/*
 * Drives a consumption view for one contract, passing fixed colours and the contract's bill type
 * to the base view model. If the selected supply has a positive CodServizio, only that service is
 * loaded. Otherwise the codes of all AvailableSupplies are loaded together, with customer code 0
 * and the Energy bill type. Selecting a supply, or stepping the month with LowMonth and
 * RaiseMonth, starts the load on a background task, then toggles ReAnimate and re-raises
 * ShowConsumption so the view redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App_ElleVel.Models;
using JalbeTra;
using Xamarin.Forms;

namespace App_ElleVel.ViewModels.Consumptions
{
    public class ConsumptionDetailViewModel : BaseConsumptionDetailViewModel
    {        
        public ConsumptionDetailViewModel(Models.Contract contract, List<IBaseSupply> supplies, bool showSingleService) : base(_offColor, _onColor, _okRateColor, _koRateColor, _switchOnColor, _switchOffColor, _monthTextColor, contract.BillType, false)
        {          
            // Starts one month back, keeping today's day and time. AddMonths clamps the day, so 31
            // March gives 28 or 29 February.
            CurrentMonth = DateTime.Now.AddMonths(-1);
            this.Contract = contract;

            // CurrentMonth and AvailableSupplies are assigned before PreferredSupply, because the
            // PreferredSupply setter starts a load that reads both.
            if (!showSingleService)
            {
                // Inserts the totals entry at index 0 of the caller's own list, which then becomes
                // AvailableSupplies.
                supplies.Insert(0, _defaultSupply);
                this.AvailableSupplies = supplies;
                this.PreferredSupply = _defaultSupply;
            }
            else
            {
                this.AvailableSupplies = new List<IBaseSupply>();
                // The list must hold at least one item and the first must be a BaseSupply, or
                // First or the cast throws. The picker list is left empty.
                this.PreferredSupply = (BaseSupply)supplies.First();
            }

            this.ShowConsumption = true;
        }
        
        const string _offColor = "#c6c9d2";
        const string _onColor = "#69708a";
        const string _okRateColor = "#4bd5b4";
        const string _koRateColor = "#faa623";
        const string _switchOnColor = "#485262";
        const string _switchOffColor = "#c6c9d2";
        const string _monthTextColor = "#485262";

        Models.Contract _contract;
        BaseSupply _preferredSupply;
        /// <summary>
        /// Sets only SupplyAddress. Which branch it takes in the loaders depends on whether its
        /// CodServizio is above zero.
        /// </summary>
        BaseSupply _defaultSupply = new BaseSupply { SupplyAddress = "Consumi Totali" };
        List<IBaseSupply> _availableSupplies;
        DateTime _currentMonth;
        Command _lowMonth;
        Command _raiseMonth;

        #region Proprietà

        public Models.Contract Contract
        {
            get { return _contract; }
            set
            {
                if (_contract != value)
                {
                    _contract = value;
                    RaisePropertyChanged(() => Contract);
                }
            }
        }

        public BaseSupply PreferredSupply
        {
            get { return _preferredSupply; }
            set
            {
                if (_preferredSupply != value)
                {
                    _preferredSupply = value;
                    RaisePropertyChanged(() => PreferredSupply);

                    // Runs on a pool thread and is not awaited, so the setter returns at once and
                    // the property changes below are raised off the UI thread. In the aggregate
                    // branch the code list also includes the totals entry itself.
                    Task.Run(async () =>
                    {
                        if (value.CodServizio > 0)
                        {
                            await this.LoadConsumptions(new List<int>() { value.CodServizio }, CurrentMonth, value.CodCliente, value.BillType);
                        }
                        else
                        {
                            await this.LoadConsumptions(AvailableSupplies.Select(x => x.CodServizio).ToList(), CurrentMonth, 0, BillTypes.Energy);
                        }
                        // After the load, CurrentMonth is moved to the last entry in Periods.
                        this.CurrentMonth = Periods.Last();
                        // Flipping gives ReAnimate a new value on every load, and ShowConsumption
                        // is re-raised without changing.
                        ReAnimate = !ReAnimate;
                        RaisePropertyChanged(() => ShowConsumption);

                    });
                }
            }
        }

  
        public List<IBaseSupply> AvailableSupplies
        {
            get { return this._availableSupplies; }
            set
            {
                if (_availableSupplies != value)
                {
                    _availableSupplies = value;
                    RaisePropertyChanged(() => AvailableSupplies);
                }
            }
        }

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
        public Command LowMonth
        {
            get
            {
                // Steps back one month and reloads using the same branch choice as the
                // PreferredSupply setter, but CurrentMonth is not moved to Periods afterwards.
                // Each tap starts its own task.
                return _lowMonth ?? (_lowMonth = new Command<string>((sender) =>
                {
                    CurrentMonth = CurrentMonth.AddMonths(-1);

                    Task.Run(async () =>
                    {
                        if (PreferredSupply.CodServizio > 0)
                        {
                            await this.LoadConsumptions(new List<int>() { PreferredSupply.CodServizio }, CurrentMonth, PreferredSupply.CodCliente, PreferredSupply.BillType);
                        }
                        else
                        {
                            await this.LoadConsumptions(AvailableSupplies.Select(x => x.CodServizio).ToList(), CurrentMonth, 0, BillTypes.Energy);
                        }

                        ReAnimate = !ReAnimate;
                        RaisePropertyChanged(() => ShowConsumption);
                    });
                }));
            }
        }
        public Command RaiseMonth
        {
            get
            {
                // Same as LowMonth, one month forward; nothing here stops it from moving past the
                // current month.
                return _raiseMonth ?? (_raiseMonth = new Command<string>((sender) =>
               {
                   CurrentMonth = CurrentMonth.AddMonths(1);

                   Task.Run(async () =>
                   {
                       if (PreferredSupply.CodServizio > 0)
                       {
                           await this.LoadConsumptions(new List<int>() { PreferredSupply.CodServizio }, CurrentMonth, PreferredSupply.CodCliente, PreferredSupply.BillType);
                       }
                       else
                       {
                           await this.LoadConsumptions(AvailableSupplies.Select(x => x.CodServizio).ToList(), CurrentMonth, 0, BillTypes.Energy);
                       }

                       ReAnimate = !ReAnimate;
                       RaisePropertyChanged(() => ShowConsumption);
                   });
               }));
            }
        }

        #endregion

    }
}
