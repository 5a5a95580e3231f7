/*
 * Changes the user's password: the confirm handler checks five validators, sends the old and new
 * password to the service, and on success shows an alert and then resets the user status so the
 * user logs in again. The page and its handler share one view model whose IsLoading flag is set
 * true for the call and false once the outcome is handled.
 */
using App_ElleVel.ViewModels;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.DallerixID
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModifyPassword : ContentPage
    {
        BaseViewModel _viewModel = new BaseViewModel();

        public ModifyPassword()
        {
            BindingContext = _viewModel ;
            InitializeComponent();
        }

        async void ConfirmClicked(object sender, EventArgs args)
        {
            // All five validators must pass; if any one fails, nothing is sent and the else branch
            // asks the user to fill in the fields.
            if (oldPasswordRequiredValidator.IsValid && newPasswordValidator.IsValid && newPasswordRegexValidator.IsValid && rpassowordValidator.IsValid && rpasswordCompareValidator.IsValid) {

				_viewModel.IsLoading = true;

				try
				{
                    await App.ServiceManager.SendOneWayAsync(new SelleNo.Dto.ChangePassword
                        {
                            NewPassword = newPassword.Text,
                            OldPassword = oldPassword.Text,
                        }
                    );

					await DisplayAlert("Modifica Password", "La password è stata modificata con successo. Ora sarai indirizzato alla pagina di Login dove potrai accedere con le tue nuove credenziali. Ricordati che le credenziali sono uniche per tutti i servizi del mondo DALLERIX.", "Ok");

					// DisplayAlert completes only when the alert is dismissed, so the reset
					// happens after the user reads the message.
					await App.ResetUserStatus();

				}
				catch (WebException)
				{
					// A timeout or any other connection failure: the alert, and the overlay is
					// cleared below.
					await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
				}
                catch (ServiceStack.WebServiceException e)
				{
					//401 means not authorized, logout
					if (e.StatusCode == 401)
					{
						// A 401 status resets the user status instead of showing the server's
						// message.
						App.ResetUserStatus();

					}
					//otherwise show error
					else
					{
						await Application.Current.MainPage.DisplayAlert("Attenzione", e.Message, "Ok");
					}
				}
				catch (Exception)
				{
					throw;
				}

				// This is reached after success or a handled WebException or WebServiceException;
				// an exception rethrown above skips it, leaving IsLoading true.
				_viewModel.IsLoading = false;
			}
			else
			{
				await DisplayAlert("Attenzione", "Compilare i campi necessari", "Ok");
			}
        }
    }
}
