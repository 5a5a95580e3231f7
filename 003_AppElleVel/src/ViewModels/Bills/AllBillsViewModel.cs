/*
 * Loads the user's bills from the service, marks each one as paid, and exposes them through Bills
 * for binding, newest first. The constructor starts LoadBills without awaiting it, and
 * RefreshBills runs it again on demand while IsBusy blocks overlapping runs. RaiseBillPaidChange
 * rebuilds Bills from a copy in which the given bills are flagged as paid. Replacing the
 * collection is what makes the view redraw.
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
    public class AllBillsViewModel : BaseViewModel
    {       
        public AllBillsViewModel()
        {
            // Not awaited, so the instance is returned before the request ends. Bills stays null
            // until a non-empty response arrives.
            LoadBills();
        }

        #region Properties

        ObservableCollection<Bill> _bills;
        public ObservableCollection<Bill> Bills
        {
            get { return _bills; }
            set
            {
                if (_bills != value)
                {
                    _bills = value;

                    // Cleared on each new collection; nothing in this class sets it to true.
                    this.BillsToPay = false;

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
                // Created on first read and then cached. IsBusy blocks a second run, and calling
                // ChangeCanExecute after each IsBusy change makes bound controls re-check the
                // !IsBusy predicate, so they are disabled while loading.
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
                this.IsLoading = true;

                var request = new GetBillsByUser();
                var response = await App.ServiceManager.Client.PostAsync<GetBillsByUserResponse>(request);

                // An empty list leaves the current Bills untouched, so the previous bills stay
                // shown rather than being cleared.
                if (response.Bills.Any())
                {
                    // Tutte le bollette (preferenze + non contratti) sono già pagate, le rimanenti (da contratti) dovranno essere verificate!
                    response.Bills.ForEach(x => x.Payed = true);

                    // Sorted by EmissionDate, newest first, then each DTO is mapped to the app's
                    // Bill type with ServiceStack's ConvertTo.
                    this.Bills = 
                        new ObservableCollection<Bill>(response.Bills.OrderByDescending(b => b.EmissionDate)
                        .ToList().ConvertAll(x => x.ConvertTo<Bill>()));
                }
            }
            catch (WebException)
            {
                // A timeout or any other connection failure is shown to the user.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                return;
            }
            catch (WebServiceException wse)
            {
                // HTTP 401 resets the user state instead of showing an alert; any other service
                // error shows the server's message.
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
                // Any other exception reaches the caller, after finally has cleared IsLoading.
                throw;
            }
            finally
            {
                IsLoading = false;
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

            // The JSON round trip yields separate Bill objects. The flags change on those copies,
            // and Bills can then be replaced by a collection the setter sees as a different
            // reference.
            var bills = JsonConvert.DeserializeObject<List<Bill>>(JsonConvert.SerializeObject(this.Bills.ToList()));

            foreach (var billItem in billsPaid)
            {
                // A bill matches only when number, type and year are all equal. With duplicates
                // only the first match is flagged, and paid entries that match nothing are
                // ignored.
                var bi = bills.FirstOrDefault(x => x.BillNumber == billItem.BillNumber && x.BillType == billItem.BillType && x.BillYear == billItem.BillYear);
                if (bi != null)
                    bi.Payed = true;
            }

            // Reimposto la lista visiva ... facendo scattare l'evento di aggiornamento della vista
            this.Bills = new ObservableCollection<Bill>(bills);

            IsLoading = false;
        }

        #endregion
    }
}
