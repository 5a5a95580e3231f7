using App_ElleVel.Common;
using App_ElleVel.ViewModels;
using SelleNo.Dto;
using ServiceStack;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.DallerixID
{
    //ElleVel modify phone and email form.

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModifyContacts : ContentPage
    {
        //Properties of the class. The constructor takes as an input the DallerixID user data
        Boolean _phoneNumberExists;
        /// <summary>
        /// Holds the result of the last server check and is only updated when the check runs; an
        /// empty or invalid entry leaves the previous value, which OnConfirmClicked still reads.
        /// </summary>
        Boolean _emailExists;
        Color _defaultTextColor;
        DallerixIdUserData _userdata;
        BaseViewModel _viewModel = new BaseViewModel();

        public ModifyContacts(DallerixIdUserData userData)
        {
            BindingContext = _viewModel;
            InitializeComponent();
            _userdata = userData;
            actualPhone.Text = string.IsNullOrEmpty(userData.PhoneNumber) ? "Nessun numero di telefono associato" : userData.PhoneNumber;
            // The "not verified" hint shows only when a value exists and is unverified; an
            // unverified value is also pre-filled into the entry so it can be resent.
            phoneVerified.IsVisible = string.IsNullOrEmpty(userData.PhoneNumber) ? false : (!userData.PhoneVerified ? true : false);
            phoneNumber.Text = string.IsNullOrEmpty(userData.PhoneNumber) ? null : (!userData.PhoneVerified ? userData.PhoneNumber : null);
            actualEmail.Text = string.IsNullOrEmpty(userData.Email) ? "Nessuna email associata" : userData.Email;
            emailVerified.IsVisible = string.IsNullOrEmpty(userData.Email) ? false : (!userData.EmailVerified ? true : false);
            email.Text = string.IsNullOrEmpty(userData.Email) ? null : (!userData.EmailVerified ? userData.Email : null);
            // Starts on the phone tab, matching the segmented control's initial selection of 0.
            ManageFields(0);
            // Captured after InitializeComponent and the initial Text assignments, so it is the
            // style's colour, used to undo the warning colour once a value is no longer taken.
            _defaultTextColor = phoneNumber.TextColor;
        }

        //Modify the visualized fields in according to the selected tab
        void Handle_ValueChanged(object sender, EventArgs args)
        {
            ManageFields(SegControl.SelectedSegment);
        }

        //Check in the server DB is the inserted phone number notexising already in the DB, in which case show an error message
        private async void CheckPhoneNumberExistance(Object sender, EventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(phoneNumber.Text) && phoneNumberRegexValidator.IsValid)
                {
                    var response = await App.ServiceManager.Client.PostAsync<ExistPhoneNumberResponse>(new ExistPhoneNumber { PhoneNumber = phoneNumber.Text });
                    // A number the server reports as taken is not flagged when it equals the
                    // account's own stored number, so re-entering an unverified current number can
                    // proceed to PIN validation.
                    _phoneNumberExists = response.Exists && _userdata.PhoneNumber != phoneNumber.Text;
                }
            }
            catch (System.Net.WebException)
            {
                // A timeout or any other network failure gets a retry message.
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                // A 401 means the session is no longer valid, so the user status is reset instead
                // of showing the server message.
                if (ex.StatusCode == 401) { App.ResetUserStatus(); }
                else { await App.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok"); };
            }
            catch (Exception) { throw; }

            // Runs after every outcome except rethrown errors, so the warning follows whatever
            // value the flag currently holds.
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

        //Check in the server DB is the inserted email notexising already in the DB, in which case show an error message
        private async void CheckEmailExistance(Object sender, EventArgs args)
        {
            try
            {
                if (!string.IsNullOrEmpty(email.Text) && emailRegexValidator.IsValid)
                {
                    var response = await App.ServiceManager.Client.PostAsync<ExistEmailResponse>(new ExistEmail { Email = email.Text });
                    // Same rule as for the phone, but compared case-insensitively; the
                    // null-conditional keeps an account with no e-mail from throwing, and the null
                    // result never equals the lower-cased input.
                    _emailExists = response.Exists && _userdata.Email?.ToLower() != email.Text.ToLower();
                }
            }
            catch (System.Net.WebException)
            {
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                if (ex.StatusCode == 401) { App.ResetUserStatus(); }
                else { await App.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok"); };
            }
            catch (Exception) { throw; }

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

        //Perform the correct call to the web server when confirming, if valid fields otherwise show error
        private async void OnConfirmClicked(object sender, EventArgs args)
        {
            //Turn on the loading indicator
            _viewModel.IsLoading = true;
            try
            {
                // On the phone tab the same button serves two steps, chosen by which container is
                // visible: first send the PIN, then confirm it.
                if (SegControl.SelectedSegment == 0)
                {
                    //In this case the phone is being modified
                    if (phoneEntry.IsVisible)
                    {
                        //Request a pin to be sent in case of everything it's ok
                        if (phoneNumberValidator.IsValid && phoneNumberRegexValidator.IsValid && !_phoneNumberExists)
                        {
                            await App.ServiceManager.SendOneWayAsync(new RequestPhoneValidation { PhoneNumber = phoneNumber.Text });
                            // The local user data takes the new number as soon as the PIN is
                            // requested, before the server has confirmed it; later existence
                            // checks on this page compare against this value.
                            _userdata.PhoneNumber = phoneNumber.Text;
                            await DisplayAlert("Modifica Cellulare", "Riceverai un SMS con il codice pin da inserire per validare il nuovo numero di cellulare", "Ok");
                            phoneEntry.IsVisible = false;
                            pinEntry.IsVisible = true;
                            btnConfirm.Text = "CONFERMA PIN";
                        }
                        else
                            await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
                    }
                    //In case the pin entry is vissible then check for it's validity before moving on
                    else if (pinEntry.IsVisible && pinValidator.IsValid && int.TryParse(pin.Text, out var smsCode))
                    {
                        //Invoke the correct confirmation request, up to this point the default phone number is stille the previous one
                        await App.ServiceManager.SendOneWayAsync(new ConfirmPhoneValidation { PhoneNumber = phoneNumber.Text, SmsCode = smsCode, UserId = App.ServiceManager.Session.DallerixIDUserId });
                        await DisplayAlert("Modifica Cellulare", "Il cambio del numero di cellulare è stato confermato correttamente", "Ok");
                        // Leaves the page only after the server accepted the PIN; if the call
                        // throws, the PIN entry stays visible for another attempt.
                        await Navigation.PopAsync();
                    }
                }
                else
                    //In this case the email address is being modified
                    if (emailRegexValidator.IsValid && emailValidator.IsValid && !_emailExists)
                {
                    // E-mail needs no second step on this page: confirmation happens through the
                    // message sent to the address, so the page closes right away.
                    await App.ServiceManager.SendOneWayAsync(new RequestEmailValidation { Email = email.Text });
                    await DisplayAlert("Modifica Email", "Riceverai un email all'indirizzo indicato per validare il cambio", "Ok");
                    await Navigation.PopAsync();
                }
                else
                    await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
            }
            catch (System.Net.WebException)
            {
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                if (ex.StatusCode == 401) { App.ResetUserStatus(); }
                else { await App.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok"); };
            }
            catch (Exception) { throw; }

            //Turn off the loading indicator
            _viewModel.IsLoading = false;
        }

        //Method used to mange fields visibility in according to the selected tab
        private void ManageFields(int SelectedSegment)
        {
            // Only indexes 0 and 1 exist in the segmented control; any other value leaves the
            // fields unchanged. Switching tabs also returns the phone flow to the PIN-request
            // step.
            switch (SelectedSegment)
            {
                case 0:
                    phoneEntry.IsVisible = true;
                    pinEntry.IsVisible = false;
                    emailEntry.IsVisible = false;
                    btnConfirm.Text = "INVIA PIN DI CONFERMA";
                    break;
                case 1:
                    phoneEntry.IsVisible = false;
                    pinEntry.IsVisible = false;
                    emailEntry.IsVisible = true;
                    btnConfirm.Text = "INVIA EMAIL DI CONFERMA";
                    break;
            }
        }
    }
}
