/*
 * Holds the user's list of contracts. The parameterless constructor starts a server load, the
 * other constructor wraps a given list without calling the server, and RefreshContracts reloads on
 * demand. Each successful load replaces Contracts and sets App.HasContract to whether any
 * contracts came back. Errors show alerts, and a 401 resets the user status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalbeTra;
using SelleNo.Dto;
using App_ElleVel.Models;
using ServiceStack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.ViewModels.Contract
{
    public class ContractsListViewModel : BaseViewModel
    {
        private System.Collections.ObjectModel.ObservableCollection<Models.Contract> _contracts;

        public ContractsListViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Uses the given list with no server call, so IsLoading and App.HasContract are left
        /// untouched.
        /// </summary>
        public ContractsListViewModel(List<Models.Contract> contracts)
        {
            Contracts = new System.Collections.ObjectModel.ObservableCollection<Models.Contract>(contracts);
        }

        private async Task Initialize()
        {
            IsLoading = true;
            await LoadContracts();
            IsLoading = false;
        }

        public System.Collections.ObjectModel.ObservableCollection<Models.Contract> Contracts
        {
            get => _contracts;
            set
            {
                if (_contracts != value)
                {
                    _contracts = value;
                    RaisePropertyChanged(() => Contracts);
                }
            }
        }

        private Command _refreshContracts;
        public Command RefreshContracts
        {
            // The command is created once, on first access. IsBusy blocks a second refresh while
            // one is running. Calling ChangeCanExecute before and after the load lets bound
            // controls re-evaluate the !IsBusy check, so they are disabled during the load and
            // enabled again afterwards.
            get => _refreshContracts ?? (_refreshContracts = new Command(async sender =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                RefreshContracts.ChangeCanExecute();
                await LoadContracts();
                IsBusy = false;
                RefreshContracts.ChangeCanExecute();
            }, s => !IsBusy));
        }

        private async Task LoadContracts()
        {
            try
            {
                var res = await App.ServiceManager.Client.PostAsync(new UserContracts());
                if (res.Contracts.Any())
                {
                    Contracts = new System.Collections.ObjectModel.ObservableCollection<Models.Contract>(res.Contracts.ConvertAll(x => x.ConvertTo<Models.Contract>()));
                    App.HasContract = true;
                }
                else
                {
                    // An empty result still replaces Contracts with an empty collection, so a
                    // refresh clears any earlier entries.
                    Contracts = new System.Collections.ObjectModel.ObservableCollection<Models.Contract>();
                    App.HasContract = false;
                }

            }
            catch (System.Net.WebException)
            {
                // A timeout or any other network error is shown to the user.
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
                // Any other exception is rethrown unchanged to the caller.
                throw;
            }
        }
    }
}
