/*
 * Runs a password recovery flow in which the user asks for a reset by email or by phone, and the
 * phone path then moves to a PIN stage that confirms the SMS code together with a new password.
 * The flow state lives in the RecoverViewModel taken from the binding context. Its CurrentAction
 * decides which branch each button handler takes, and IsLoading is raised around server calls.
 * Server errors are handled the same way in both handlers: a WebException shows a retry alert, a
 * WebServiceException with status 401 calls App.ResetUserStatus, any other server error shows its
 * message, and all other exceptions are rethrown.
 */
using System;
using System.Net;
using SelleNo.Dto;
using App_ElleVel.ViewModels;
using App_ElleVel.ViewModels.DallerixID;
using ServiceStack;
using ServiceStack.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Auth.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoverPassword : ContentView
    {
        /// <summary>
        /// Set only from the binding context, so both click handlers depend on a RecoverViewModel
        /// being bound before the user can tap.
        /// </summary>
        private RecoverViewModel _viewModel;

        public RecoverPassword()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // A direct cast, so a binding context of another type throws InvalidCastException, and
            // a null context leaves _viewModel null.
            _viewModel = (RecoverViewModel) BindingContext;
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// In the email and phone stages this button swaps between the two modes. In the PIN stage
        /// it asks the server to send the PIN again instead.
        /// </summary>
        private async void ChangeValidationClicked(object sender, EventArgs args)
        {
            switch (_viewModel.CurrentAction)
            {
                case RecoverViewModel.Action.ByEmail:
                    _viewModel.CurrentAction = RecoverViewModel.Action.ByPhone;
                    break;
                case RecoverViewModel.Action.ByPhone:
                    _viewModel.CurrentAction = RecoverViewModel.Action.ByEmail;
                    break;
                case RecoverViewModel.Action.ReSendPin:
                    try
                    {
                        // Sends the same request as the phone step, reading the phone field as it
                        // was filled in before moving to the PIN stage.
                        await App.ServiceManager.SendOneWayAsync(new RequestPasswordReset { PhoneNumber = phoneNumber.Text});
                        await Application.Current.MainPage.DisplayAlert("Invio PIN", "In PIN è stato appena inviato al numero specificato.", "Ok");
                    }
                    catch (WebException)
                    {
                        await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                    }
                    catch (WebServiceException ex)
                    {
                        // A 401 resets the user status and shows no alert.
                        if (ex.StatusCode == 401)
                        {
                            App.ResetUserStatus();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                        }
                    }
                    catch (Exception)
                    {
                        // Because the handler is async void, a rethrown exception is raised on the
                        // synchronization context rather than returned to a caller.
                        throw;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each stage goes ahead only when all of its validators pass. Otherwise it shows the
        /// generic message in mex and makes no server call.
        /// </summary>
        public async void GoOnClicked(object sender, EventArgs args)
        {
            var mex = "Compila correttamente i campi necessari";
            try
            {
                switch (_viewModel.CurrentAction)
                {
                    case RecoverViewModel.Action.ByEmail:
                        if (emailValidator.IsValid && emailRegexValidator.IsValid)
                        {
                            _viewModel.IsLoading = true;
                            await App.ServiceManager.SendOneWayAsync(new RequestPasswordReset { Email = email.Text });
                            // If the call throws, this line is skipped and the finally block
                            // clears IsLoading instead.
                            _viewModel.IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Reset Password","Una email è stata inviata all'indirizzo indicato. Una volta ricevuta segui le istruzioni in essa contenute.", "Ok");
                            // The page is popped only after the user closes the alert.
                            await Navigation.PopAsync();
                        }
                        else 
                            await Application.Current.MainPage.DisplayAlert("Attenzione", mex, "Ok");
                        break;
                    case RecoverViewModel.Action.ByPhone:
                        if (phoneNumberValidator.IsValid && phoneNumberRegexValidator.IsValid)
                        {
                            _viewModel.IsLoading = true;
                            await App.ServiceManager.SendOneWayAsync(new RequestPasswordReset { PhoneNumber = phoneNumber.Text });
                            _viewModel.IsLoading = false;
                            // No alert and no navigation here: the view stays open and moves to
                            // the PIN stage, where the same phone number is sent again with the
                            // code.
                            _viewModel.CurrentAction = RecoverViewModel.Action.ReSendPin;
                        }
                        else await Application.Current.MainPage.DisplayAlert("Attenzione", mex, "Ok");
                        break;
                    case RecoverViewModel.Action.ReSendPin:
                        // The pin field only has a required check, so a PIN that is not a number
                        // within Int32 range counts as a field to fill in correctly.
                        if (pinValidator.IsValid && passwordValidator.IsValid && passwordRegexValidator.IsValid && int.TryParse(pin.Text, out var smsCode))
                        {
                            _viewModel.IsLoading = true;
                            // SmsCode is the parsed integer, so a PIN typed as "0123" is sent as
                            // 123.
                            await App.ServiceManager.SendOneWayAsync(new ConfirmPasswordResetByPhone() {SmsCode = smsCode, NewPassword = password.Text, PhoneNumber = phoneNumber.Text});
                            _viewModel.IsLoading = false;
                            await Application.Current.MainPage.DisplayAlert("Reset Password",
                                "Conferma avvenuta con successo. Ora puoi effettuare l'autenticazione con la tua nuova password.", "Ok");
                            await Navigation.PopAsync();
                        }
                        else await Application.Current.MainPage.DisplayAlert("Attenzione", mex, "Ok");
                        break;
                }
            }
            catch (WebException)
            {
                // A timeout or any other network failure gets a retry message.
                var mess = "Errore di connessione al server, riprovare.";
                await Application.Current.MainPage.DisplayAlert("Attenzione", mess, "OK");
            }
            catch (WebServiceException webException)
            {
                // Same handling as the resend branch: a 401 clears the user status without any
                // alert.
                if (webException.StatusCode == 401)
                {
                    App.ResetUserStatus();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", webException.Message, "Ok");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Clears the loading flag on every exit path, including validation failures,
                // handled errors and rethrown exceptions.
                _viewModel.IsLoading = false;
            }
        }
    }
}
