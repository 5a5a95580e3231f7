/*
 * Shows the bills of one contract. The constructor stores the contract, a preferred supply and a
 * count of other supplies, then starts Initialize, which loads bills by the contract's customer
 * code and bill type. Unlike the user-wide list, the Payed values from the server are kept, and
 * the Bills setter derives BillsToPay from them. RaiseBillPaidChange flags bills paid elsewhere,
 * recomputes the contract's BillsPaid and sends the contract through MessagingCenter so subscribed
 * views can update it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using App_ElleVel.Models;
using SelleNo.Dto;
using Newtonsoft.Json;
using ServiceStack;
using Xamarin.Forms;
using Bill = App_ElleVel.Models.Bill;

namespace App_ElleVel.ViewModels.Bills
{
    public class ContractBillsViewModel : BaseViewModel
    {
        #region Construttore

        public ContractBillsViewModel(Models.Contract contract, IBaseSupply preferredSuppy, int otherSupplyCount)
        {
            this.Contract = contract;
            this.PreferredSupply = preferredSuppy;
            this.OtherSupplyCount = otherSupplyCount;

            // Not awaited, so the constructor returns while bills are still loading; Initialize
            // raises and clears IsLoading around the load.
            this.Initialize();
        }

        async Task Initialize()
        {
            this.IsLoading = true;
            await LoadBills();
            this.IsLoading = false;
        }

        #endregion

        #region Properties

        Models.Contract _contract;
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

        IBaseSupply _preferredSupply;
        public IBaseSupply PreferredSupply
        {
            get { return _preferredSupply; }
            set
            {
                if (_preferredSupply != value)
                {
                    _preferredSupply = value;
                    RaisePropertyChanged(() => PreferredSupply);
                }
            }
        }

        int _otherSupplyCount;
        public int OtherSupplyCount
        {
            get { return _otherSupplyCount; }
            set
            {
                if (_otherSupplyCount != value)
                {
                    _otherSupplyCount = value;
                    RaisePropertyChanged(() => OtherSupplyCount);
                }
            }
        }

        ObservableCollection<Bill> _bills;
        public ObservableCollection<Bill> Bills
        {
            get { return _bills; }
            set
            {
                if (_bills != value)
                {
                    _bills = value;

                    // Avvisiamo la vista che ci sono bollette da pagare
                    this.BillsToPay = _bills.Any(b => b.Payed.HasValue && !b.Payed.Value);

                    RaisePropertyChanged(() => Bills);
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
        Command _refreshBills;

        public Command RefreshBills
        {
            get
            {
                // Built on first read. IsBusy blocks re-entry, and ChangeCanExecute after each
                // IsBusy change re-evaluates !IsBusy so bound controls are disabled during the
                // reload.
                return _refreshBills ?? (_refreshBills = new Command(async (sender) =>
               {
                   if (IsBusy)
                       return;

                   IsBusy = true;
                   RefreshBills.ChangeCanExecute();

                   await this.LoadBills();
                   IsBusy = false;
                   RefreshBills.ChangeCanExecute();
               },

            (s) => !IsBusy
            ));
            }
        }


        #endregion

        #region Service

        async Task LoadBills()
        {
            try
            {
                // Reads Contract, which the constructor assigns before starting Initialize.
                var request = new GetBillsByContract { CodCliente = this.Contract.CodCliente, BillType = this.Contract.BillType };
                var response = await App.ServiceManager.Client.PostAsync<GetBillsByContractResponse>(request);

                // With no bills the previous collection stays, so BillsToPay is not recomputed.
                if (response.Bills.Any())
                {
                    this.Bills = new ObservableCollection<Bill>(response.Bills.OrderByDescending(b => b.EmissionDate)
                        .ToList().ConvertAll(x => x.ConvertTo<Bill>()));
                }
            }
            catch (WebException)
            {
                // A timeout or any other connection failure gets an alert, so the first load and a
                // refresh both end.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException wse)
            {
                // HTTP 401 resets the user state without an alert; other service faults show their
                // message.
                if (wse.StatusCode == 401)
                {
                    App.ResetUserStatus();
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", wse.Message, "Ok");
                }
            }
            catch (Exception)
            {
                // Other exceptions propagate. On the first load they are stored in the Task from
                // Initialize, which the constructor does not keep.
                throw;
            }
        }

        /// <summary>
        /// Recepisce gli oggetti 'Bill'  delle ricevute effettivamente pagate (
        /// dopo abilitazione Paga on line).
        /// </summary>
        /// <param name="billsPaid"></param>
        public void RaiseBillPaidChange(List<Bill> billsPaid)
        {
            IsLoading = true;

            // Copies the bills through JSON so the flags change on new objects. The Bills setter
            // compares references, so it fires and recomputes BillsToPay.
            var bills = JsonConvert.DeserializeObject<List<Bill>>(JsonConvert.SerializeObject(this.Bills.ToList()));

            foreach (var billItem in billsPaid)
            {
                // Matched on bill number, type and year together; only the first match is flagged,
                // and unmatched paid entries are ignored.
                var bi = bills.FirstOrDefault(x => x.BillNumber == billItem.BillNumber && x.BillType == billItem.BillType && x.BillYear == billItem.BillYear);
                if (bi != null)
                    bi.Payed = true;
            }

            // Reimposto la lista visiva ... facendo scattare l'evento di aggiornamento della vista
            this.Bills = new ObservableCollection<Bill>(bills);

            //si aggiorna bills paid contratto a livello di current
            _contract.BillsPaid = this.Bills.All(b => ((b.Payed != null && b.Payed.HasValue && b.Payed.Value) || b.Payed == null));
            // The Contract reference itself is unchanged, so its setter would not notify and the
            // change is raised directly. BillsPaid is true when each bill is paid or has no Payed
            // value: true, null gives true, while true, false gives false.
            this.RaisePropertyChanged(() => Contract);
            //e lo si invia a view per aggiornare il colore giusto pagate non pagate
            MessagingCenter.Send<Models.Contract>(this.Contract, "UpdateBillPaid");

            IsLoading = false;
        }

        #endregion
    }
}
