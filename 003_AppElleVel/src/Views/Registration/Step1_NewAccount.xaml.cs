/*
 * The first step of new-account registration. The page is bound to a NewAccountViewModel and uses
 * the app's service client to check whether the username is already taken and whether the customer
 * code is accepted. Fields that fail a check are marked orange. The check handlers store their
 * results in two page fields. The continue button combines those fields with the XAML validators
 * before pushing the next step. It hands that step the same view model, so the values already
 * entered carry over.
 */
using System;
using System.Threading.Tasks;

using App_ElleVel.ViewModels.Registration;
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Behaviors;
using SelleNo.Dto;
using System.Net;
using ServiceStack;

namespace App_ElleVel.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step1_NewAccount : ContentPage
    {
        /// <summary>
        /// The same instance becomes the BindingContext of Step15_UserData, so both steps edit one
        /// view model.
        /// </summary>
        NewAccountViewModel _viewModel = new NewAccountViewModel();
        bool _usernameExists = false;
        /// <summary>
        /// Null means the code is empty, not yet checked, or the request failed. GoOnClicked
        /// accepts only true.
        /// </summary>
        bool? _isCustomerCodeValid = null;

        /// <summary>
        /// Read after InitializeComponent so warning colors can be undone. It is also used to
        /// restore customerCode.
        /// </summary>
        Xamarin.Forms.Color _defaultTextColor;

        #region Constructors
        public Step1_NewAccount()
        {
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = _viewModel;
            InitializeComponent();

            _defaultTextColor = username.TextColor;

            username.Next = password;
            password.Next = rpassword;
        }

        public Step1_NewAccount(bool isModal) : this()
        { 
            // The modal variant adds a close button that pops the modal stack instead of relying
            // on back navigation.
            this.ToolbarItems.Add(new ToolbarItem("Chiudi", "NavClose_White.png", () => { this.Navigation.PopModalAsync(); }) { Order = ToolbarItemOrder.Default, Priority = 0 });
        }
        #endregion

        #region Events
        private async void CheckUsernameExistance(object sender = null, EventArgs args = null)
        {
            try
            {
                // Returning here leaves _usernameExists and the field styling exactly as they were
                // after the last check.
                if (string.IsNullOrEmpty(_viewModel.Username))
                {
                    return;
                }

                var response = await App.ServiceManager.Client.PostAsync(new ExistUsername { Username = _viewModel.Username });
                _usernameExists = response.Exists;
            }
            catch (WebException)
            {
                // After a connection or service error, _usernameExists keeps its previous value,
                // and the styling below reapplies it.
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException serviceEx)
            {
                await DisplayAlert("Attenzione", serviceEx.Message, "Ok");
            }
            catch (Exception)
            {
                throw;
            }

            if (_usernameExists)
            {
                usernameExistance.IsVisible = true;
                username.TextColor = Xamarin.Forms.Color.FromHex("F5A623");
                username.BorderColor = Xamarin.Forms.Color.FromHex("F5A623");
            }
            else
            {
                usernameExistance.IsVisible = false;
                username.TextColor = this._defaultTextColor;
                username.BorderColor = username.DefaultBorderColor;
            }
        }

        private async void CheckCustomerCode(object sender = null, EventArgs args = null)
        {
            await ValidateCustomerCode();
        }

        private async Task ValidateCustomerCode()
        {
            // Resetting to null first means a skipped or failed request blocks continuing, rather
            // than reusing an older true.
            _isCustomerCodeValid = null;
            ValidateCustomerCodeResponse response = null;

            try
            {

                if (string.IsNullOrEmpty(_viewModel.CustomerCode))
                {
                    return;
                }

                response = await App.ServiceManager.Client.PostAsync(new ValidateCustomerCodeRequest { CustomerCode = _viewModel.CustomerCode });
                _isCustomerCodeValid = response.IsSuccess;
            }
            catch (WebException)
            {
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException serviceEx)
            {
                await DisplayAlert("Attenzione", serviceEx.Message, "Ok");
            }
            catch (Exception)
            {
                throw;
            }

            // When the value is null, neither branch runs, so the warning color and message from
            // the last check stay visible.
            if (_isCustomerCodeValid == false)
            {
                customerCodeValidation.IsVisible = true;
                // The error text comes from the server response and is shown as the message.
                customerCodeValidation.Text = response.Error;
                customerCode.TextColor = Xamarin.Forms.Color.FromHex("F5A623");
                customerCode.BorderColor = Xamarin.Forms.Color.FromHex("F5A623");
            }
            else if (_isCustomerCodeValid == true)
            {
                customerCodeValidation.IsVisible = false;
                customerCode.TextColor = this._defaultTextColor;
                // The customer code field gets the username field's default border color back.
                customerCode.BorderColor = username.DefaultBorderColor;
            }
        }

        private async void GoOnClicked(object sender, EventArgs args)
        {
            // For example, if the validators all pass and the username is free, but the code check
            // failed with a network error, _isCustomerCodeValid is null and the alert is shown.
            if (this.usernameValidator.IsValid && this.passwordRegexValidator.IsValid && this.passwordValidator.IsValid && this.rpassowordValidator.IsValid && this.rpasswordCompareValidator.IsValid && this.customerCodeValidator.IsValid && _usernameExists == false && _isCustomerCodeValid == true)
                await Navigation.PushAsync(new Step15_UserData() { BindingContext = _viewModel });
            else
                await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");

        }

        /// <summary>
        /// The focus event overloads cast their args to EventArgs, so the call resolves to the
        /// async overload above rather than to themselves.
        /// </summary>
        void CheckUsernameExistance(object sender, FocusEventArgs e)
        {
            CheckUsernameExistance(sender, (EventArgs)e);
        }
        void CheckCustomerCode(object sender, FocusEventArgs e)
        {
            CheckCustomerCode(sender, (EventArgs)e);
        }
        #endregion

    }
}
