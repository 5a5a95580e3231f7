/*
 * Loads the supplies behind one contract and keeps one of them chosen as the preferred supply.
 * Setting Contract also sets IsGas. Initialize then posts a supplies request typed by bill type,
 * and each assignment to Supplies recomputes OtherSupplyCount and, for gas contracts, the two
 * auto-read subsets. After the load, the first supply flagged preferred is picked; otherwise the
 * first supply is made preferred and that choice is sent to the server. The public Raise methods
 * let other code push auto-read or contract updates back in. Network and service errors show
 * alerts, and a 401 resets the user status.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JalbeTra;
using SelleNo.Dto;
using App_ElleVel.Models;
using ServiceStack;
using Xamarin.Forms;
using GasContractSupply = App_ElleVel.Models.GasContractSupply;
using EnergyContractSupply = App_ElleVel.Models.EnergyContractSupply;
using TeleContractSupply = App_ElleVel.Models.TeleContractSupply;

namespace App_ElleVel.ViewModels.Contract
{
    public class ContractDetailViewModel : BaseViewModel
    {
        private bool _isGas;
        private bool _isTimeToAutoRead;
        private Models.Contract _contract;
        private IBaseSupply _preferredSupply;
        private System.Collections.ObjectModel.ObservableCollection<IBaseSupply> _supplies;
        private System.Collections.ObjectModel.ObservableCollection<GasContractSupply> _autoReadsupplies;
        private System.Collections.ObjectModel.ObservableCollection<GasContractSupply> _autoReadsuppliesToOverride;
        private int _otherSupplyCount;

        /// <summary>
        /// The task returned by Initialize is not awaited, so the constructor returns while
        /// supplies are still loading, and IsLoading reports that state to bindings.
        /// </summary>
        public ContractDetailViewModel(Models.Contract contract)
        {
            Contract = contract;
            Initialize();
        }

        private async Task Initialize()
        {
            IsLoading = true;
            // Only the Gas, Energy and Tele bill types start a load; any other type skips straight
            // to picking the preferred supply.
            switch (Contract.BillType)
            {
                case BillTypes.Gas:
                    await LoadContractSypplies<GetGasSuppliesResponse>();
                    break;
                case BillTypes.Energy:
                    await LoadContractSypplies<GetEnergySuppliesResponse>();
                    break;
                case BillTypes.Tele:
                    await LoadContractSypplies<GetTeleSuppliesResponse>();
                    break;
            }

            // Preferred is nullable, so a supply counts only when the flag is present and true. A
            // failed or empty load leaves Supplies null, and then there is nothing to pick.
            PreferredSupply = Supplies?.Where(s => s.Preferred.HasValue && s.Preferred.Value).FirstOrDefault();
            
            // When no supply carries the flag, the first one becomes preferred and
            // SetPreferredSupply also sends that choice to the server. Its task is not awaited, so
            // IsLoading turns false before the send completes.
            if (PreferredSupply == null && Supplies != null)
            {
                SetPreferredSupply(Supplies.First());
            }
            IsLoading = false;
        }
        public bool IsGas
        {
            get => _isGas;
            set
            {
                if (_isGas != value)
                {
                    _isGas = value;
                    RaisePropertyChanged(() => IsGas);
                }
            }
        }

        public bool IsTimeToAutoRead
        {
            get => _isTimeToAutoRead;
            set
            {
                if (_isTimeToAutoRead != value)
                {
                    _isTimeToAutoRead = value;
                    RaisePropertyChanged(() => IsTimeToAutoRead);
                }
            }
        }
        
        public Models.Contract Contract
        {
            get => _contract;
            set
            {
                if (_contract != value)
                {
                    _contract = value;
                    // IsGas follows the contract, so replacing it with a contract of another bill
                    // type updates gas-only bindings as well.
                    IsGas = _contract.BillType == BillTypes.Gas;
                    RaisePropertyChanged(() => Contract);
                }
            }
        }
        public IBaseSupply PreferredSupply
        {
            get => _preferredSupply;
            set
            {
                if (_preferredSupply != value)
                {
                    _preferredSupply = value;
                    RaisePropertyChanged(() => PreferredSupply);
                }
            }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<IBaseSupply> Supplies
        {
            get => _supplies;
            set
            {
                if (_supplies != value)
                {
                    _supplies = value;
                    // Counts the supplies beyond one: 3 supplies give 2, and a single supply gives
                    // 0.
                    OtherSupplyCount = value.Count - 1;
                    RaisePropertyChanged(() => Supplies);
                    // For gas contracts, every item is taken as a GasContractSupply, and both
                    // subsets are rebuilt as new collections on each assignment. A change to a
                    // supply's flags only moves it between subsets once Supplies is assigned
                    // again.
                    if (Contract.BillType == BillTypes.Gas)
                    {
                        AutoReadsupplies = new System.Collections.ObjectModel.ObservableCollection<GasContractSupply>(
                            _supplies.Where(s => (s as GasContractSupply).IsTimeToAutoRead).Select(x => x as GasContractSupply));
                        AutoReadsuppliesToOverride = new System.Collections.ObjectModel.ObservableCollection<GasContractSupply>(
                            _supplies.Where(s => (s as GasContractSupply).OverrideAutoRead).Select(x => x as GasContractSupply));
                    }
                }
            }
        }
        /// <summary>
        /// Gas supplies whose IsTimeToAutoRead is true, rebuilt by the Supplies setter.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<GasContractSupply> AutoReadsupplies
        {
            get => _autoReadsupplies;
            set
            {
                if (_autoReadsupplies != value)
                {
                    _autoReadsupplies = value;
                    RaisePropertyChanged(() => AutoReadsupplies);
                }
            }
        }
        /// <summary>
        /// Gas supplies with OverrideAutoRead set, rebuilt by the Supplies setter.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<GasContractSupply> AutoReadsuppliesToOverride
        {
            get => _autoReadsuppliesToOverride;
            set
            {
                if (_autoReadsuppliesToOverride != value)
                {
                    _autoReadsuppliesToOverride = value;
                    RaisePropertyChanged(() => AutoReadsuppliesToOverride);
                }
            }
        }

        public int OtherSupplyCount
        {
            get => _otherSupplyCount;
            set
            {
                if (_otherSupplyCount != value)
                {
                    _otherSupplyCount = value;
                    RaisePropertyChanged(() => OtherSupplyCount);
                }
            }
        }

        /// <summary>
        /// Posts a GetSuppliesBase request with the contract's customer code and bill type and
        /// expects a response of type T. The runtime type of the response decides which model each
        /// DTO is converted to. Supplies is set only when the returned list is non-empty; otherwise
        /// it keeps its previous value.
        /// </summary>
        private async Task LoadContractSypplies<T>() where T : class
        {
            try
            {
                var res = await App.ServiceManager.Client.PostAsync<T>(new GetSuppliesBase() { CodCliente = Contract.CodCliente, Type = Contract.BillType });
                if (res is GetGasSuppliesResponse && (res as GetGasSuppliesResponse).Supplies.Any())
                    Supplies = new System.Collections.ObjectModel.ObservableCollection<IBaseSupply>((res as GetGasSuppliesResponse).Supplies.ConvertAll(x => x.ConvertTo<GasContractSupply>()));
                else if (res is GetEnergySuppliesResponse && (res as GetEnergySuppliesResponse).Supplies.Any())
                    Supplies = new System.Collections.ObjectModel.ObservableCollection<IBaseSupply>((res as GetEnergySuppliesResponse).Supplies.ConvertAll(x => x.ConvertTo<EnergyContractSupply>()));
                else if (res is GetTeleSuppliesResponse && (res as GetTeleSuppliesResponse).Supplies.Any())
                    Supplies = new System.Collections.ObjectModel.ObservableCollection<IBaseSupply>((res as GetTeleSuppliesResponse).Supplies.ConvertAll(x => x.ConvertTo<TeleContractSupply>()));

                // The message is sent after every successful call, including one that returned no
                // supplies.
                MessagingCenter.Send(this, "SuppliesPopulated");
            }
            catch (System.Net.WebException)
            {
                // A timeout or any other network failure gets a retry message.
                await App.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                // A 401 resets the user status instead of showing an alert.
                if (ex.StatusCode == 401)
                    App.ResetUserStatus();
                else
                    await App.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
            }
            catch (Exception)
            {
                // Any other exception is rethrown unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// Stamps the gas supply with the given CodServizio as auto-read now, then wraps the same
        /// items in a new collection. Assigning that collection to Supplies recounts
        /// OtherSupplyCount and rebuilds the auto-read subsets. Only the first match is stamped,
        /// and Supplies is rebuilt even when nothing matches.
        /// </summary>
        public void RaiseSuppliesChangeAfterAutoread(int codservizio)
        {
            // Each supply is taken as a GasContractSupply, and a null Supplies skips the whole
            // update.
            var glist = Supplies?.Select(x => x as GasContractSupply);
            if (glist != null)
            {
                foreach(var g in glist)
                {
                    if (g.CodServizio == codservizio)
                    {
                        g.AutoReadDate = DateTime.Now;
                        break;
                    }
                }
                // A new collection instance is needed because the Supplies setter ignores an
                // assignment of the same reference.
                Supplies = new System.Collections.ObjectModel.ObservableCollection<IBaseSupply>(glist.ToList<IBaseSupply>());
            }

        }

        public void RaiseBillSPaidChange(Models.Contract contractUpdated)
        {
            // Contract is raised again after the assignment because the setter only notifies when
            // the reference changes.
            Contract = contractUpdated;
            RaisePropertyChanged(() => Contract);
        }

        /// <summary>
        /// Notifies Contract without replacing it, so bindings reread the current contract's
        /// properties.
        /// </summary>
        public void RaiseContractChange()
        {
            RaisePropertyChanged(() => Contract);
        }

        /// <summary>
        /// Sets supply as the local preferred supply first, then sends a one-way SetPreferredSupply
        /// message with its customer code, service code and bill type. The local choice stays even
        /// if the send fails. Errors are handled the same way as in LoadContractSypplies.
        /// </summary>
        public async Task SetPreferredSupply(IBaseSupply supply)
        {
            try
            {
                PreferredSupply = supply;
                await App.ServiceManager.SendOneWayAsync(new SelleNo.Dto.SetPreferredSupply() { CodCliente = supply.CodCliente, CodServizio = supply.CodServizio, Type = supply.BillType });
            }
            catch (System.Net.WebException)
            {
                await App.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                if (ex.StatusCode == 401)
                    App.ResetUserStatus();
                else
                    await App.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
