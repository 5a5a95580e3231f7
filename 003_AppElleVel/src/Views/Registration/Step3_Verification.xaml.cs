/*
 * Drives the third registration step, where the user picks email or SMS verification, the account
 * is created on the server and, for SMS, a received PIN is entered. The page works as a small
 * state machine on _currentAction: SetViewTexts shows the fields and texts for a state,
 * ChangeValidationClicked switches between email and SMS or resends the PIN, and GoOnClicked acts
 * on the current state. The existence checks store the server's answers in _phoneNumberExists and
 * _emailExists, which GoOnClicked reads to refuse registration. The user id returned by
 * registration is kept for the PIN resend and PIN validation requests.
 */
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.CustomRenderer;
using App_ElleVel.ViewModels.Registration;
using SelleNo.Dto;
using ServiceStack;

namespace App_ElleVel.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step3_Verification : ContentPage
    {
        /// <summary>
        /// Set from the binding context; every handler and the ReSendPin texts read it, so the page
        /// needs its BindingContext set before these run.
        /// </summary>
        private NewAccountViewModel _viewModel;
        /// <summary>
        /// States of the page: the first two choose how the new account is verified, and ReSendPin
        /// is the PIN entry state, reached only after a successful SMS registration.
        /// </summary>
        private enum Action
        {
            EmailVerification,
            SMSVerification,
            ReSendPin
        }
        /// <summary>
        /// Starts at the enum default, EmailVerification, so the page opens in email mode; it must
        /// change together with a SetViewTexts call for the same value.
        /// </summary>
        private Action _currentAction;
        /// <summary>
        /// Last answers from the server existence checks; each keeps its value when a check is
        /// skipped or fails, and GoOnClicked refuses to register while the matching one is true.
        /// </summary>
        private bool _phoneNumberExists, _emailExists;
        /// <summary>
        /// Captured from the phone field after InitializeComponent, and used to restore both the
        /// phone and the email text colours after an existence warning.
        /// </summary>
        private Color _defaultTextColor;

        /// <summary>
        /// Id returned by InsertRegistration; the PIN resend and PIN validation requests send it,
        /// so it is only meaningful after a registration on this page instance.
        /// </summary>
        private Guid _newUserdId;

        public Step3_Verification()
        {
            NavigationPage.SetBackButtonTitle(this, "");
            InitializeComponent();
            // _currentAction is still EmailVerification here, a case that does not read
            // _viewModel.
            SetViewTexts(_currentAction);
            _defaultTextColor = phoneNumber.TextColor;
        }

        /// <summary>
        /// For each of the three states, shows one of the email, phone and PIN inputs and hides the
        /// other two, then sets the hint, button and toggle-link texts; it does not update
        /// _currentAction, so callers assign that themselves.
        /// </summary>
        private void SetViewTexts(Action currentAction)
        {
            switch (currentAction)
            {
                case Action.EmailVerification:
                    hint.Text = "Inserisci la tua email per ricevere l'email con le istruzioni per la verifica.";
                    confirmButton.Text = "INVIA EMAIL DI VERIFICA";
                    changeValidation.Text = "Vuoi effettuare la verifica tramite SMS invece che Email?";
                    pinEntry.IsVisible = false;
                    phoneEntry.IsVisible = false;
                    emailEntry.IsVisible = true;
                    break;
                case Action.SMSVerification:
                    hint.Text = "Inserisci il tuo N° di cellulare per ricevere il PIN di verifica.";
                    pinEntry.IsVisible = false;
                    emailEntry.IsVisible = false;
                    phoneEntry.IsVisible = true;
                    confirmButton.Text = "INVIA PIN DI VERIFICA";
                    changeValidation.Text = "Vuoi effettuare la verifica tramite Email invece che SMS?";
                    break;
                case Action.ReSendPin:
                    // Reads the number the SMS registration was just sent with.
                    hint.Text = $"Abbiamo inviato un SMS al numero {_viewModel.PhoneNumber}. Inserisci qui il PIN di verifica ricevuto.";
                    confirmButton.Text = "CONTINUA";
                    changeValidation.Text = "Vuoi ricevere nuovamente il PIN di verifica?";
                    emailEntry.IsVisible = false;
                    phoneEntry.IsVisible = false;
                    pinEntry.IsVisible = true;
                    break;
                default:
                    break;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Direct cast: a binding context of another type throws InvalidCastException here, and
            // a null context leaves _viewModel null.
            _viewModel = (NewAccountViewModel)BindingContext;
        }

        /// <summary>
        /// Asks the server whether the entered phone number is already registered and paints the
        /// field in the warning colour if so. The request is sent only for a non-empty number that
        /// passes the regex validator; otherwise, and after a handled connection or service error,
        /// the styling below is applied from the previous value of _phoneNumberExists.
        /// </summary>
        private async void CheckPhoneNumberExistance(object sender, EventArgs args)
        {
            try
            {
                if(!(String.IsNullOrEmpty(_viewModel.PhoneNumber)) && phoneNumberRegexValidator.IsValid)
                {
                    var result = await App.ServiceManager.Client.PostAsync<ExistPhoneNumberResponse>(
                        new ExistPhoneNumber()
                        {
                            PhoneNumber = _viewModel.PhoneNumber
                        }
                        );
                    _phoneNumberExists = result.Exists;
                }
            }
            catch (WebException)
            {
                // A timeout or any other connection failure gets the retry message.
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
            }
            catch (Exception ex)
            {
                throw;
            }

            // F5A623 is the warning colour used for both fields; a false flag restores the
            // captured default text colour and the field's default border.
            if (_phoneNumberExists)
            {
                phoneNumberExistance.IsVisible = true;
                phoneNumber.TextColor = Color.FromHex("F5A623");
                phoneNumber.BorderColor = Color.FromHex("F5A623");
            }
            else
            {
                phoneNumberExistance.IsVisible = false;
                phoneNumber.TextColor = _defaultTextColor;
                phoneNumber.BorderColor = phoneNumber.DefaultBorderColor;
            }
        }

        /// <summary>
        /// Same flow as the phone check, for the email address: a server call only for a non-empty,
        /// regex-valid email, then field styling from _emailExists.
        /// </summary>
        private async void CheckEmailExistance(object sender, EventArgs args)
        {
            try
            {
                if (!(String.IsNullOrEmpty(_viewModel.Email)) && emailRegexValidator.IsValid)
                {
                    var result = await App.ServiceManager.Client.PostAsync<ExistEmailResponse>(
                        new ExistEmail()
                        {
                            Email = _viewModel.Email
                        }
                        );
                    _emailExists = result.Exists;
                }
            }
            catch (WebException)
            {
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
            }
            catch (Exception ex)
            {
                throw;
            }

            if (_emailExists)
            {
                emailExistance.IsVisible = true;
                email.TextColor = Color.FromHex("F5A623");
                email.BorderColor = Color.FromHex("F5A623");
            }
            else
            {
                emailExistance.IsVisible = false;
                email.TextColor = _defaultTextColor;
                email.BorderColor = phoneNumber.DefaultBorderColor;
            }
        }

        /// <summary>
        /// Handles the toggle link: in the email and SMS states it swaps to the other method, while
        /// in the PIN state it asks the server to send the PIN again.
        /// </summary>
        private async void ChangeValidationClicked(object sender, EventArgs args)
        {
            switch (_currentAction)
            {
                case Action.EmailVerification:
                    SetViewTexts(Action.SMSVerification);
                    _currentAction = Action.SMSVerification;
                    break;
                case Action.SMSVerification:
                    SetViewTexts(Action.EmailVerification);
                    _currentAction = Action.EmailVerification;
                    break;
                case Action.ReSendPin:
                    // IsLoading is set before the try so the finally clears it on success, on
                    // handled errors and when an unexpected exception is rethrown.
                    _viewModel.IsLoading = true;
                    try
                    {
                        // Uses _newUserdId from the SMS registration; the page stays in the PIN
                        // state whether this succeeds or fails.
                        await App.ServiceManager.SendOneWayAsync(new SendPinAgain
                        {
                            UserId = _newUserdId,
                            PhoneNumber = _viewModel.PhoneNumber
                        });

                        await DisplayAlert("Invio PIN", $"In PIN è stato appena inviato al numero specificato.", "Ok");
                    }
                    catch (WebException)
                    {
                        await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                        return;
                    }
                    catch (WebServiceException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                        return;
                    }
                    catch (Exception ex)
                    {
                        throw;
                    }
                    finally
                    {
                        _viewModel.IsLoading = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Acts on the current state: registers by email and moves to the final step, registers by
        /// phone and switches to PIN entry, or validates the PIN and moves to the final step. Each
        /// branch first checks its validators and shows a generic warning when they fail.
        /// </summary>
        private async void GoOnClicked(object sender, EventArgs args)
        {
            try
            {
                // Inside the try, so every exit path, including the returns in the catches, goes
                // through the finally that clears it.
                _viewModel.IsLoading = true;

                switch (_currentAction)
                {
                    case Action.EmailVerification:
                        // _emailExists comes from the last CheckEmailExistance, so a known
                        // duplicate email blocks registration here.
                        if (emailValidator.IsValid && emailRegexValidator.IsValid && !_emailExists)
                        {
                            // Email registration sends the email plus the phone number from the
                            // user data step. IsPrivate.Value throws InvalidOperationException
                            // when IsPrivate is null, which falls to the general catch and is
                            // rethrown.
                            var result = await App.ServiceManager.Client.PostAsync<InsertRegistrationResponse>(
                                new InsertRegistration
                                {
                                    Advertising = _viewModel.Marketing,
                                    Username = _viewModel.Username,
                                    Password = _viewModel.Password,
                                    CustomerCode = _viewModel.CustomerCode,
                                    Email = _viewModel.Email,
                                    BusinessName = _viewModel.DallerixUserdataRegisterViewModel.UserData.BusinessName,
                                    CF = _viewModel.DallerixUserdataRegisterViewModel.UserData.CF,
                                    IsPrivate = _viewModel.DallerixUserdataRegisterViewModel.UserData.IsPrivate.Value,
                                    Name = _viewModel.DallerixUserdataRegisterViewModel.UserData.Name,
                                    PhoneNumber = _viewModel.DallerixUserdataRegisterViewModel.UserData.PhoneNumber,
                                    Surname = _viewModel.DallerixUserdataRegisterViewModel.UserData.Surname,
                                    Vat = _viewModel.DallerixUserdataRegisterViewModel.UserData.Vat,
                                });

                            _newUserdId = result.Userid;

                            await DisplayAlert("Invio Email", "A breve riceverai una email con il link per confermare la registrazione.", "Ok");

                            // The final step is pushed modally with the same view model, so it
                            // sees all the registration data.
                            await Navigation.PushModalAsync(new BlueNavigationPage(new Step4_End { BindingContext = _viewModel }));

                        }
                        else
                        {
                            await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
                        }
                        break;
                    case Action.SMSVerification:
                        if (phoneNumberValidator.IsValid && phoneNumberRegexValidator.IsValid && !_phoneNumberExists)
                        {
                            // SMS registration omits Email and sends the number typed on this page
                            // rather than the one in the user data.
                            var result = await App.ServiceManager.Client.PostAsync<InsertRegistrationResponse>(
                                new InsertRegistration
                                {
                                    Advertising = _viewModel.Marketing,
                                    Username = _viewModel.Username,
                                    Password = _viewModel.Password,
                                    CustomerCode = _viewModel.CustomerCode,
                                    BusinessName = _viewModel.DallerixUserdataRegisterViewModel.UserData.BusinessName,
                                    CF = _viewModel.DallerixUserdataRegisterViewModel.UserData.CF,
                                    IsPrivate = _viewModel.DallerixUserdataRegisterViewModel.UserData.IsPrivate.Value,
                                    Name = _viewModel.DallerixUserdataRegisterViewModel.UserData.Name,
                                    PhoneNumber = _viewModel.PhoneNumber,
                                    Surname = _viewModel.DallerixUserdataRegisterViewModel.UserData.Surname,
                                    Vat = _viewModel.DallerixUserdataRegisterViewModel.UserData.Vat,
                                });
                            // Stored before switching state because both the resend and the
                            // validation in the PIN state need it.
                            _newUserdId = result.Userid;

                            // SetViewTexts and _currentAction change together so the visible
                            // fields match the state that GoOnClicked and ChangeValidationClicked
                            // act on next.
                            SetViewTexts(Action.ReSendPin);
                            _currentAction = Action.ReSendPin;

                            await DisplayAlert("Invio Pin", "Il pin è stato correttamente inviato. A breve riceverai un SMS con il codice da inserire per la verifica del numero di cellulare.", "Ok");
                        }
                        else
                        {
                            await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
                        }
                        break;
                    case Action.ReSendPin:
                        // pinValidator only requires a value; a PIN that is not a number within
                        // Int32 range gets the same message as an empty one.
                        if (pinValidator.IsValid && int.TryParse(_viewModel.Pin, out var smsCode))
                        {
                            // Completion without an exception is what lets the flow continue; a
                            // ServiceStack error response raises WebServiceException, whose
                            // message is shown while the page stays in PIN entry.
                            var verificationData = await App.ServiceManager.Client.PostAsync<ValidateRegistrationByPhoneResponse>(
                                new ValidateRegistrationByPhone
                                {
                                    UserId = _newUserdId,
                                    SmsCode = smsCode,
                                    PhoneNumber = _viewModel.PhoneNumber
                                });

                            await Navigation.PushModalAsync(new BlueNavigationPage(new Step4_End { BindingContext = _viewModel }));

                        }
                        else
                        {
                            await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
                        }
                        break;
                }
            }
            catch (WebException)
            {
                // Connection failures get a retry message; the page keeps its state, so the user
                // can press the button again.
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                return;
            }
            catch (WebServiceException ex)
            {
                await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                return;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                _viewModel.IsLoading = false;
            }
        }
    }
}
