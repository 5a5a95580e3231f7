/*
 * Lets a user recover their username by email or by phone number; a toggle button switches between
 * the two by flipping the view model's CurrentAction. On submit, the code checks the validators
 * for the active mode and sends a one-way UsernameRecovery request through App.ServiceManager,
 * with only the matching field set. It then shows a confirmation alert and pops the page. Both
 * handlers read _viewModel, so a RecoverViewModel must be bound first. Connection and service
 * errors become alerts, while a 401 resets the user status.
 */
using App_ElleVel.Behaviors;
using App_ElleVel.ViewModels.DallerixID;
using Newtonsoft.Json;
using ServiceStack;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Auth.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverUsername : ContentView
    {
        /// <summary>
        /// Set only when the binding context changes, and stays null until then.
        /// </summary>
        private RecoverViewModel _viewModel;

        public RecoverUsername()
        {
            InitializeComponent();
        }
        protected override void OnBindingContextChanged()
        {
            // A direct cast, so any other BindingContext type throws InvalidCastException.
            _viewModel = ((RecoverViewModel)BindingContext);
            base.OnBindingContextChanged();
        }
        private void ChangeValidationClicked(object sender, EventArgs args)
        {
            // Only ByEmail and ByPhone swap with each other; any other action value is left
            // unchanged.
            switch (_viewModel.CurrentAction)
            {
                case RecoverViewModel.Action.ByEmail:
                    _viewModel.CurrentAction = RecoverViewModel.Action.ByPhone;
                    break;
                case RecoverViewModel.Action.ByPhone:
                    _viewModel.CurrentAction = RecoverViewModel.Action.ByEmail;
                    break;
                default:
                    break;
            }
        }
        public async void GoOnClicked(object sender, EventArgs args)
        {
            // Message shared by both modes when their validators fail.
            string dataValidation = "Compila correttamente i campi necessari";

            try
            {
                switch (_viewModel.CurrentAction)
                {
                    case RecoverViewModel.Action.ByEmail:
                        // Both the required-field validator and the regex validator must pass
                        // before anything is sent.
                        if (emailValidator.IsValid && emailRegexValidator.IsValid)
                        {
                            _viewModel.IsLoading = true;
                            var request = new SelleNo.Dto.UsernameRecovery { Email = email.Text };
                            await App.ServiceManager.SendOneWayAsync(request);
                            // Cleared before the alert so the spinner is hidden while the alert is
                            // shown; the finally block covers the failure paths.
                            _viewModel.IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Recupero Username", "Una email contentente la tua Username è stata inviata all'indirizzo indicato", "Ok");
                            // The alert is awaited, so the page pops only after the user dismisses
                            // it.
                            await Navigation.PopAsync();
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Attenzione", dataValidation, "Ok");
                        break;
                    case RecoverViewModel.Action.ByPhone:
                        if (phoneNumberValidator.IsValid && phoneNumberRegexValidator.IsValid)
                        {
                            _viewModel.IsLoading = true;
                            var request = new SelleNo.Dto.UsernameRecovery { PhoneNumber = phoneNumber.Text };
                            await App.ServiceManager.SendOneWayAsync(request);
                            _viewModel.IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Recuper Unsername", "Un SMS contentente la tua Username è stata inviato al numero indicato", "Ok");
                            await Navigation.PopAsync();
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Attenzione", dataValidation, "Ok");
                        break;
                    default:
                        break;
                }
            }
            catch (WebException)
            {
                // A timeout or any other connection failure gets a retry message.
                await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                return;
            }
            catch (WebServiceException e)
            {
                // An unauthorized reply resets the user status without an alert; finally still
                // clears IsLoading.
                if (e.StatusCode == 401)
                { App.ResetUserStatus(); return; }
                await Application.Current.MainPage.DisplayAlert("Attenzione", e.Message, "Ok");
            }
            catch (Exception)
            {
                // Any other exception propagates after finally clears the loading flag.
                throw;
            }
            finally
            {
                _viewModel.IsLoading = false;
            }
        }
    }
}
