/*
 * Signs a user in. Once both field validators pass and the device reports a network, it
 * authenticates through App.ServiceManager and may switch the page into a mode that links an
 * existing DALLERIX ID. It then sends the user either to pending terms or to the main menu. The
 * linking flag and the two wrappers outlive a single tap, so a second tap on the same page reuses
 * them. A busy overlay covers the whole server exchange, and the other handlers open account
 * creation modally or push the recovery page.
 */
using System;
using System.Linq;
using App_ElleVel.Behaviors;
using App_ElleVel.Common;
using App_ElleVel.CustomRenderer;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.Menu;
using App_ElleVel.Views.Registration;
using ServiceStack;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelleNo.Dto;
using App_ElleVel.Helpers;
using System.Net;
using Plugin.DeviceInfo;

namespace App_ElleVel.Views.Auth
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Login : ContentPage
	{
		/// <summary>
		/// Set only by the "Associa DALLERIX ID esistente" choice and never reset on this page; it
		/// also picks which message a 401 shows.
		/// </summary>
		bool _associateToDallerixId = false;
		/// <summary>
		/// Wrappers rather than plain fields, so Authenticate can write its results back into them.
		/// </summary>
		private ValueWrapper<bool> _isOldUser = new ValueWrapper<bool>();
		private ValueWrapper<Guid> _dallerixCustomerUserId = new ValueWrapper<Guid>();

		public Login ()
		{
			NavigationPage.SetBackButtonTitle (this, String.Empty);
			InitializeComponent ();

			// Links the username entry to the password entry as its next field.
			username.Next = password;
		}

		public Login(bool isModal) : this()
		{
			// Only pages built with this overload get a close item, and it pops the modal stack.
			ToolbarItems.Add (new ToolbarItem ("Chiudi", "NavClose_White.png", () =>
				{
					Navigation.PopModalAsync ();
				}, ToolbarItemOrder.Default, 0));
		}

		async void NewAccountClicked (object sender, EventArgs args)
		{
			await Navigation.PushModalAsync (new NavigationPage (new Step1_NewAccount (true)) {
				BarBackgroundColor = Color.FromHex ("109cd6"),
				BarTextColor = Color.White
			});
		}

		async void LoginClicked (object sender, EventArgs args)
		{
			if (usernameValidator.IsValid && passwordValidator.IsValid) {
				// Without a network the tap ends silently, with no alert and before the overlay is
				// shown.
				if (CrossDevice.Network.InternetReachability == NetworkReachability.NotReachable)
				{
					return;
				}

				try {
						
					syncBackground.IsVisible = true;
					syncIndicator.IsVisible = true;

					// The last Authenticate argument selects linking mode; it is true only after
					// the user chose to link an existing DALLERIX ID, and stays true for every
					// later attempt on this page.
					if (!_associateToDallerixId)
					{
						await App.ServiceManager.Authenticate(username.Text.ToLower().Trim(), password.Text.Trim(), _isOldUser, _dallerixCustomerUserId, false, false);
					}
					else
					{
						await App.ServiceManager.Authenticate(username.Text.ToLower().Trim(), password.Text.Trim(), _isOldUser, _dallerixCustomerUserId, false, true);
					}

					// Authenticate fills _isOldUser and _dallerixCustomerUserId through their
					// wrappers, so they must be read only after the await above completes.
					if (_isOldUser.Value)
					{
						// DisplayAlert returns true for the accept button, here "Associa DALLERIX
						// ID esistente". Choosing it clears the fields and waits for a second tap
						// in linking mode; "Utilizza credenziali" authenticates again with the
						// fourth flag set, using the same credentials.
						if (await DisplayAlert("Utenza DALLERIX Energia", "Per poter utilizzare i nuovi servizi di DALLERIX è necessario avere un account DALLERIX ID. Abbiamo rilevato che le credenziali inserite sono riferite ad un account di DALLERIX Energia già esistente: desideri creare il tuo DALLERIX ID utilizzando le credenziali dell’account che hai inserito oppure vuoi associare un account DALLERIX ID già in tuo possesso?", "Associa DALLERIX ID esistente", "Utilizza credenziali"))
						{
							await DisplayAlert("Associazione DALLERIX ID", "Inserisci le credenziali dell'account DALLERIX ID già in possesso per associare la tua utenza di DALLERIX Energia", "Ok");
							_associateToDallerixId = true;
							username.Text = null;
							password.Text = null;
							stackButton.Text = "ASSOCIA";
							return;
						}
						// Reached only when the user picked "Utilizza credenziali"; its results
						// overwrite both wrappers again.
						await App.ServiceManager.Authenticate(username.Text.ToLower().Trim(), password.Text.Trim(), _isOldUser, _dallerixCustomerUserId, true, false);
					}
					var termsResponse = await App.ServiceManager.Client.SendAsync<GetTermsResponse>(new GetTerms
						{
							FromApp = true,
							UserId = Guid.Parse(App.ServiceManager.Session.UserAuthId)
						});
					// A null response skips the terms check and goes straight to the contracts
					// request.
					if (termsResponse != null)
					{
						// Any unaccepted term blocks the login. Only those terms are passed to
						// UpdateTerms, and the main page is left as it is.
						var termToAccept = termsResponse.Terms.Any(t => t.Accepted == false);
						if (termToAccept)
						{
							await DisplayAlert("Privacy e Condizioni", "Gentile utente, prima di proseguire è necessario accettare il nuovo testo relativo ai termini di utilizzo dell'applicazione.", "Ok");
							await Navigation.PushModalAsync(new BlueNavigationPage(new UpdateTerms(termsResponse.Terms.Where(t => t.Accepted == false).ToList())));

							return;
						}
					}

					var contract = await App.ServiceManager.Client.PostAsync<UserContractsResponse>(new UserContracts());
					// With at least one contract, App.HasContract is set and the menu opens on the
					// bills page. Otherwise the menu opens with its default page and HasContract
					// is not touched.
					if (contract.Contracts.Any())
					{
						App.HasContract = true;
						Page page = new AllBills();
						Application.Current.MainPage = new MenuPageContainer(page);
					}
					else {
						Application.Current.MainPage = new MenuPageContainer();
					}

				}
                catch (WebException)
                {
                    // A timeout or any other connection failure becomes an alert.
                    await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "Ok");
                    return;
                }
                catch (WebServiceException ex)
				{
					// A 401 in linking mode means the credentials of the account to link were
					// rejected; any other 401 shows the server message.
					if (ex.StatusCode == 401)
						await DisplayAlert("Attenzione", _associateToDallerixId ? "Errore associazione DALLERIX ID: Credenziali DALLERIX ID non corrette." : "Errore autenticazione: " + ex.Message, "Ok");
					else {
						await DisplayAlert("Attenzione", ex.Message, "Ok");
					}
				}
				catch (Exception) 
				{
					throw;
				}
				finally
				{
					// Runs on every exit, including the early returns for linking mode and pending
					// terms, so the overlay is hidden in each case.
					syncBackground.IsVisible = false;
					syncIndicator.IsVisible = false;
				}
			}
			else
			{
				// Shown when either validator fails, and no request is sent.
				await DisplayAlert("Attenzione", "Compila correttamente i campi necessari.", "Ok");
			}
		}

		async void RecoverTapped (object sender, EventArgs e)
		{
			// Pushed on the current navigation stack rather than modally, unlike account creation.
			await Navigation.PushAsync (new Recover ());
		}
	}
}
