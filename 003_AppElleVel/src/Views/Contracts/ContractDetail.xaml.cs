/*
 * Shows one contract and routes the user from it to its bills, consumptions and self-readings, and
 * runs the remove-contract and online-bill flows with confirmation dialogs and server calls. The
 * constructor builds a ContractDetailViewModel from the given contract, and every handler reads
 * its data from that view model. MessagingCenter links the page to other screens.
 * SuppliesPopulated is subscribed only when a direct jump was requested, and it is dropped in
 * OnDisappearing. UpdateAutoRead and UpdateBillPaid are subscribed unconditionally and are removed
 * only by Dispose. Two flags let the online-bill switch tell toggles set by code apart from
 * toggles made by the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SelleNo.Dto;
using App_ElleVel.Common;
using App_ElleVel.Models;
using App_ElleVel.ViewModels.Contract;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.Consumptions;
using ServiceStack;
using ServiceStack.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Contract = App_ElleVel.Models.Contract;
using GasContractSupply = App_ElleVel.Models.GasContractSupply;
using BaseSupply = App_ElleVel.Models.BaseSupply;

namespace App_ElleVel.Views.Contracts {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractDetail : ContentPage, IDisposable {
        /// <summary>
        /// Also serves as the BindingContext, so changes raised on it, such as RaiseContractChange,
        /// are what refresh the bound controls.
        /// </summary>
        ContractDetailViewModel _viewModel;
        /// <summary>
        /// Set once in the constructor. They decide whether the SuppliesPopulated subscription
        /// exists and which page it opens. OnDisappearing checks them again so it unsubscribes only
        /// when a subscription was made.
        /// </summary>
        private bool _goToConsumptions, _goToAutoread;

        /// <summary>
        /// Set by ResetOnlineBillSwitch just before it flips OnlineBill back. The next Toggled
        /// event, the one that reversal is expected to cause, is then consumed once without opening
        /// another confirmation dialog.
        /// </summary>
        private bool _onlineBillSwitchTrick;
        /// <summary>
        /// True until the first Toggled event arrives. That event is treated as the binding loading
        /// the stored value rather than a user action.
        /// </summary>
        private bool _firstSwitchLoad;


        public ContractDetail(Contract contract, bool goToConsumptions = false, bool goToAutoread = false) {
            _firstSwitchLoad = true;
            _goToConsumptions = goToConsumptions;
            _goToAutoread = goToAutoread;

            // The view model is assigned before InitializeComponent, so bindings created by the
            // XAML already have their source.
            BindingContext = _viewModel = new ContractDetailViewModel(contract);

            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, String.Empty);

            // The handler runs each time the view model publishes SuppliesPopulated while the page
            // is subscribed. If both flags are true, both pages are pushed, ConsumptionDetail
            // first.
            if( _goToConsumptions || goToAutoread )
                MessagingCenter.Subscribe<ContractDetailViewModel>(this, "SuppliesPopulated", s => {

                    if( _goToConsumptions ) {
                        Navigation.PushAsync(
                            new ConsumptionDetail(
                                _viewModel.Contract,
                                _viewModel.Supplies.ToList(),
                                false
                            )
                        );
                    }

                    if( _goToAutoread ) {
                        Navigation.PushAsync(
                            new AutoRead(
                                _viewModel.Contract,
                                _viewModel.AutoReadsupplies.First(),
                                _viewModel.AutoReadsupplies.ToList()
                            )
                        );
                    }

                });

            // The message carries the supply whose reading changed. The view model refreshes the
            // matching supply by CodServizio, and the dashboard is flagged to reload.
            MessagingCenter.Subscribe<GasContractSupply>(this, "UpdateAutoRead", sender => {
                _viewModel.RaiseSuppliesChangeAfterAutoread(sender.CodServizio);
                App.UpdateDasboard = true;
            });

            // The sender is the contract whose bill was paid. The view model updates its paid
            // state, and the dashboard is flagged to reload.
            MessagingCenter.Subscribe<Contract>(this, "UpdateBillPaid", sender => {
                _viewModel.RaiseBillSPaidChange(sender);
                App.UpdateDasboard = true;
            });
        }

        protected override void OnAppearing() {
            base.OnAppearing();

        }

        protected override void OnDisappearing() {
            base.OnDisappearing();

            // Mirrors the condition in the constructor. The other two subscriptions outlive
            // navigation until Dispose runs.
            if( _goToConsumptions || _goToAutoread )
                MessagingCenter.Unsubscribe<ContractDetailViewModel>(this, "SuppliesPopulated");
        }

        async void ViewBillsClicked(object sender, EventArgs args) {
            // Passes the currently preferred supply and the count of the other supplies, so the
            // bills page starts from the supply chosen in the picker.
            await Navigation.PushAsync(new ContractBills(_viewModel.Contract, _viewModel.PreferredSupply, _viewModel.OtherSupplyCount));
        }

        async void ShowConsumptionsClicked(object sender, EventArgs args) {
            // If Supplies is still null, null is passed instead of an empty list. The false flag
            // marks the contract-wide view, as opposed to the single-supply view opened below.
            await Navigation.PushAsync(new ConsumptionDetail(_viewModel.Contract, _viewModel.Supplies?.ToList(), false));
        }

        void ChangeServiceClicked(object sender, EventArgs args) {
            // Focusing the picker named services opens its selection list. This is dispatched on
            // the main thread because it drives the UI.
            Device.BeginInvokeOnMainThread(() => {
                services.Focus();
            });
        }

        void OnServiceChanged(object sender, EventArgs e) {
            // If there is only one address, this event won't fire even if correctly is selected
            // so we set it correctly
            if( ((Picker)sender).SelectedIndex < 0 && ((Picker)sender).ItemsSource.Count == 1 ) {
                ((Picker)sender).SelectedIndex = 0;
            }

            if( ((Picker)sender).SelectedIndex >= 0 ) {
                // Items in this picker must be BaseSupply, or the cast throws. The chosen supply
                // becomes the view model's preferred supply.
                var selectedSupply = (BaseSupply)((Picker)sender).ItemsSource[((Picker)sender).SelectedIndex];
                _viewModel.SetPreferredSupply(selectedSupply);
            }
        }

        /// <summary>
        /// Decides by how many supplies are open for reading. With none open, it shows either the
        /// override notice or the next reading window. With exactly one open, it opens AutoRead for
        /// that supply straight away.
        /// </summary>
        async void AutoReadClicked(object sender, EventArgs args) {
            // No supply is open for reading now. Either a reading was already entered this period
            // (override path) or the earliest upcoming window is shown.
            // The gas lists exist only for a gas contract; any other contract has none to read.
            if( _viewModel.AutoReadsupplies?.Any() != true ) {

                if( _viewModel.AutoReadsuppliesToOverride?.Any() != true ) {
                    // Supplies are cast to GasContractSupply; a non-gas supply yields null here
                    // and is skipped, and the null check on the result below covers the case where
                    // nothing matched.
                    var autoReadSupply = _viewModel
                        .Supplies
                        .Where(s => (s as GasContractSupply)?.AutoReadPeriodStart.HasValue == true)
                        .OrderBy(s => (s as GasContractSupply).AutoReadPeriodStart)
                        .Select(s => s as GasContractSupply)
                        .FirstOrDefault();

                    // An alert is shown only if the earliest window has not started yet. For
                    // example, with start dates of 10/03 and 05/02, the 05/02 supply is picked and
                    // announced only while now is before 05/02. Otherwise the user is told there
                    // is nothing to read.
                    if( autoReadSupply != null && autoReadSupply.AutoReadPeriodStart.HasValue && autoReadSupply.AutoReadPeriodEnd.HasValue && DateTime.Now < autoReadSupply.AutoReadPeriodStart.Value ) {
                        await DisplayAlert(
                            "Autolettura",
                            $"Il prossimo periodo in cui sarà possibile inserire l'autolettura sarà dal {autoReadSupply.AutoReadPeriodStart.Value.ToString("dd/MM/yy")} al {autoReadSupply.AutoReadPeriodEnd.Value.ToString("dd/MM/yy")} per la fornitura {autoReadSupply.CodServizio}.",
                            "Ok"
                        );
                    } else {
                        await DisplayAlert("Attenzione", "Non sono presenti autoletture da eseguire", "Ok");
                        return;
                    }

                } else { // Warning: User will override autoread
                    // Shown when every open reading has already been entered. The user overrides a
                    // previous reading from the per-supply list, not from this button.
                    await DisplayAlert(
                            "Autolettura",
                            "Hai già inserito l'autolettura in questo periodo per le tue forniture. Per sovrascrivere una di quella precedenti, seleziona l'icona arancione dalla lista delle forniture",
                            "Ok"
                        );
                }

            } else if( _viewModel.AutoReadsupplies.Count() > 1 ) {
                Device.BeginInvokeOnMainThread(() => {
                });
            } else {
                await Navigation.PushAsync(
                    new AutoRead(
                        _viewModel.Contract,
                        _viewModel.AutoReadsupplies.First(),
                        _viewModel.AutoReadsupplies.ToList()
                    )
                );
            }
        }
        /// <summary>
        /// Handles the picker listing the supplies open for reading. Its items must be
        /// GasContractSupply. The full open list is passed along with the chosen supply so AutoRead
        /// knows the other supplies too.
        /// </summary>
        async void OnServiceAutoReadChanged(object sender, EventArgs args) {
            // If there is only one address, this event won't fire even if correctly is selected
            // so we set it correctly
            if( ((Picker)sender).SelectedIndex < 0 && ((Picker)sender).ItemsSource.Count == 1 ) {
                ((Picker)sender).SelectedIndex = 0;
            }

            // A SelectedIndex of -1 means nothing is chosen, so no page is pushed.
            if( ((Picker)sender).SelectedIndex >= 0 ) {
                var selectedSupply = (GasContractSupply)((Picker)sender).ItemsSource[((Picker)sender).SelectedIndex];
                await Navigation.PushAsync(
                    new AutoRead(
                        _viewModel.Contract,
                        selectedSupply,
                        _viewModel.AutoReadsupplies.ToList()
                    )
                );
            }
        }
        async void ServiceAutoReadClicked(object sender, EventArgs args) {
            // The tap parameter must be a GasContractSupply. Checks run in order: open window,
            // then already read, then future window, then none.
            var supply = (GasContractSupply)((TappedEventArgs)args).Parameter;

            if( supply.IsTimeToAutoRead ) {
                // When IsTimeToAutoRead is true, AutoReadPeriodEnd must have a value, because
                // .Value is read here without a check.
                await DisplayAlert(
                    "Autolettura",
                    $"Esegui l'autolettura per la fornitura {supply.CodServizio}. Hai tempo fino al {supply.AutoReadPeriodEnd.Value.ToString("dd/MM/yyyy")}",
                    "Ok"
                );

            } else if( supply.OverrideAutoRead ) { // Warning: User will override autoread
                await DisplayAlert(
                    "Autolettura",
                    $"Hai già inserito l'autolettura per la fornitura {supply.CodServizio}. Prosegui per sovrascrivere quella precedente",
                    "Ok"
                );

            } else if( supply.AutoReadPeriodStart.HasValue && supply.AutoReadPeriodEnd.HasValue && DateTime.Now < supply.AutoReadPeriodStart.Value ) {
                // A future window is only announced, and the return stops navigation.
                await DisplayAlert(
                    "Autolettura",
                    $"Il prossimo periodo in cui sarà possibile inserire l'autolettura per la fornitura {supply.CodServizio} sarà dal {supply.AutoReadPeriodStart.Value.ToString("dd/MM/yy")} al {supply.AutoReadPeriodEnd.Value.ToString("dd/MM/yy")}.",
                    "Ok"
                );
                return;
            } else {
                await DisplayAlert(
                    "Autolettura",
                    $"Attualmente non è possibile inserire un'autolettura per la fornitura {supply.CodServizio}.",
                    "Ok"
                );
                return;
            }

            // Reached only from the first two branches, that is, a reading window that is open now
            // or an override of a previous reading.
            await Navigation.PushAsync(
                    new AutoRead(
                        _viewModel.Contract,
                        supply,
                        _viewModel.AutoReadsupplies.ToList()
                    )
                );
        }

        async void ShowServiceConsumptionsClicked(object sender, System.EventArgs args) {
            var selectedSupply = (BaseSupply)((TappedEventArgs)args).Parameter;
            // Wraps the tapped supply in a one-item list. The true flag marks the single-supply
            // view.
            await Navigation.PushAsync(new ConsumptionDetail(_viewModel.Contract, new List<IBaseSupply>() { selectedSupply }, true));
        }

        async void ChangeDataClicked(object sender, EventArgs args) {
            var change = await DisplayAlert("Variazione dei dati", "Per richiedere variazioni sui dati del contratto accedi allo sportello on-line DALLERIX Energia e recati nella sezione richieste.", "Sportello online", "Indietro");
            // DisplayAlert returns true only for the first button, so the browser opens only when
            // the user picks the online desk.
            if( change ) {
                Device.OpenUri(new Uri("https://sportello.example/technicalrequests/modificaanagrafica"));
            }
        }

        async void MoreClicked(object sender, EventArgs args) {
            // On Android the option label gets a leading "- ". The check below removes hyphens and
            // trims, so "- Rimuovi…" becomes " Rimuovi…" and then "Rimuovi…", matching on both
            // platforms. Cancel or dismissal gives "Annulla" or null, which never matches.
            var userManagementAction = (Device.RuntimePlatform == Device.Android) ?
                await DisplayActionSheet(null, "Annulla", null, "- Rimuovi contratto dal tuo account DALLERIX ID") :
                await DisplayActionSheet(null, "Annulla", null, "Rimuovi contratto dal tuo account DALLERIX ID");

            if( userManagementAction?.Replace("-", "").Trim() == "Rimuovi contratto dal tuo account DALLERIX ID" ) {
                var removeConfirmed = await DisplayAlert("Attenzione", "Sei sicuro di voler dissociare il contratto dal tuo account DALLERIX ID?", "Conferma", "Indietro");
                if( removeConfirmed ) {
                    try {
                        // IsLoading stays true during the request. The finally block clears it on
                        // success and on every error path.
                        _viewModel.IsLoading = true;

                        await App.ServiceManager.SendOneWayAsync(new DissociateContractFromUser() { CodCliente = _viewModel.Contract.CodCliente, BillType = _viewModel.Contract.BillType });
                        // These run only after the server call has completed without throwing.
                        // UpdateContracts asks the app to reload the contract list before this
                        // page is popped.
                        App.UpdateContracts = true;
                        await Navigation.PopAsync();
                    } catch( System.Net.WebException ) {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                    } catch( WebServiceException exc ) {
                        // A 401 resets the user status instead of showing the server message.
                        if( exc.StatusCode == 401 ) {
                            App.ResetUserStatus();
                        } else {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", exc.Message, "Ok");
                        }
                    } catch( Exception ) {
                        throw;
                    } finally {
                        _viewModel.IsLoading = false;
                    }
                }
            }
        }

        /// <summary>
        /// The flow is to write the new value to the model, confirm it, check the account email
        /// when enabling, and then save it on the server. Every cancel or error path except a 401
        /// goes through ResetOnlineBillSwitch to restore the switch.
        /// </summary>
        async void OnlineBillToggled(object sender, EventArgs args) {
            // Show billing option as the first time page is loaded doesn't reflect the state of contract.OnlineBill
            if( _firstSwitchLoad ) {
                _firstSwitchLoad = false;
                // If the contract already has OnlineBill set, the first event is just the binding
                // turning the switch on, and it is ignored. Otherwise the first event is handled
                // as a user change.
                if( _viewModel.Contract.OnlineBill ) {
                    return;
                }
            }

            // The model takes the new value before confirmation, which is why each cancel or
            // failure below has to revert it.
            _viewModel.Contract.OnlineBill = ((ToggledEventArgs)args).Value;

            // This is the event caused by ResetOnlineBillSwitch. The flag is cleared so that only
            // one event is swallowed.
            if( _onlineBillSwitchTrick ) {
                _onlineBillSwitchTrick = false;
                return;
            }

            var msg = ((Switch)sender).IsToggled ?
                "Stai per attivare l'opzione Bolletta Online. Con questa opzione attiva non riceverai più le bollette in formato cartaceo e potrai consultarle direttamente nella sezione bollette dell'applicazione oppure tramite lo sportello online"
                : "Stai per disattivare l'opzione Bolletta Online. Le tue bollette verranno recapitate in formato cartaceo. Potrai sempre consultarle anche nella sezione bollette dell'applicazione o tramite lo sportello online";

            var change = await DisplayAlert("Bolletta Online", msg, "Conferma", "Annulla");
            if( change ) {
                try {
                    _viewModel.IsLoading = true;

                    // User data is fetched on every confirmed change. The email checks apply only
                    // when turning the option on, so turning it off goes straight to the server
                    // call.
                    var userData = (await App.ServiceManager.Client.SendAsync<GetUserDataResponse>(new GetUserData()))
                        .ConvertTo<DallerixIdUserData>();

                    // Toggled ON but email is empty
                    if( ((Switch)sender).IsToggled && String.IsNullOrEmpty(userData.Email) ) {
                        await DisplayAlert("Attenzione", "Per attivare la bolletta digitale devi avere un'email valida associata al tuo DALLERIX ID.", "Ok");
                        ResetOnlineBillSwitch();
                        return;
                    }

                    // Toggled ON but email is not verified
                    if( ((Switch)sender).IsToggled && !String.IsNullOrEmpty(userData.Email) && !userData.EmailVerified ) {
                        await DisplayAlert("Attenzione", "Per attivare la bolletta digitale è necessario che l'email associata al tuo account DALLERIX ID sia verificata.", "Ok");
                        ResetOnlineBillSwitch();
                        return;
                    }

                    // The server is called only after both e-mail checks pass; if it throws, the
                    // switch goes back to its previous position.
                    await App.ServiceManager.SendOneWayAsync(new SetOnlineBills() { CodCliente = _viewModel.Contract.CodCliente, BillType = _viewModel.Contract.BillType, OnlineBill = ((Switch)sender).IsToggled });
                    await DisplayAlert("Bolletta Online", "Modifica opzione confermata", "Ok");
                } catch( System.Net.WebException ) {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                    // Connection errors restore the switch. A 401 only resets the user status and
                    // leaves the switch as toggled.
                    ResetOnlineBillSwitch();
                } catch( WebServiceException exc ) {
                    if( exc.StatusCode == 401 ) {
                        App.ResetUserStatus();
                    } else {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", exc.Message, "Ok");
                        ResetOnlineBillSwitch();
                    }
                } catch( Exception ) {
                    throw;
                } finally {
                    _viewModel.IsLoading = false;
                }
            } else {
                // The user cancelled, so the switch and model go back to their previous state.
                ResetOnlineBillSwitch();
            }
        }

        private void ResetOnlineBillSwitch() {
            _onlineBillSwitchTrick = true;
            _viewModel.Contract.OnlineBill = !_viewModel.Contract.OnlineBill;
            _viewModel.RaiseContractChange();
        }

        async void RidClicked(object sender, System.EventArgs args) {
            await DisplayAlert("Domiciliazione bancaria", "Per modificare l'opzione di pagamento tramite domiciliazione bancaria, accedi allo sportello online DALLERIX Energia e recati nella sezione Richieste.", "Ok");
        }

        /// <summary>
        /// Removes the two subscriptions that the constructor always makes. Until this runs, those
        /// messages keep reaching this page even after it is left.
        /// </summary>
        public void Dispose() {
            MessagingCenter.Unsubscribe<GasContractSupply>(this, "UpdateAutoRead");
            MessagingCenter.Unsubscribe<Contract>(this, "UpdateBillPaid");
        }
    }
}
