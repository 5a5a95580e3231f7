/*
 * Picks the app's first real page once startup checks finish. On appearing it authenticates
 * through the shared service manager. A signed-in user must first accept any unaccepted terms,
 * then reaches the menu, opened on the bills list when the user has at least one contract. An
 * unauthenticated user goes to the walkthrough, a connection error leads to the login page, and a
 * 401 resets the user status.
 */
using App_ElleVel.CustomRenderer;
using App_ElleVel.Helpers;
using App_ElleVel.Views.Auth;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.Menu;
using App_ElleVel.Views.WalkThroughCarousel;
using SelleNo.Dto;
using ServiceStack;
using System;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingSplash : ContentPage
    {
        public WaitingSplash()
        {
            InitializeComponent();
            // Hides the navigation bar's back button; the hardware back button is handled
            // separately by OnBackButtonPressed.
            NavigationPage.SetHasBackButton(this, false);
        }

        /// <summary>
        /// Nothing awaits this async void override, so every failure it expects is caught inside it
        /// rather than passed to a caller.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (await App.ServiceManager.Authenticate())
                {
                    try
                    {
                        // The session's UserAuthId is parsed as a Guid to say whose terms to
                        // fetch.
                        var termsResp = await App.ServiceManager.Client.SendAsync(new GetTerms() { FromApp = true, UserId = Guid.Parse(App.ServiceManager.Session.UserAuthId) });
                        if (termsResp != null && termsResp.Terms.Any(t => !t.Accepted))
                        {
                            await DisplayAlert("Privacy e Condizioni",
                                                "Gentile utente, prima di proseguire è necessario accettare il nuovo testo relativo ai termini di utilizzo dell'applicazione.",
                                                "Ok");
                            // Only the unaccepted terms are passed on. The return skips the
                            // contract check and FreeMyDocPath, and the modal opens over the
                            // splash.
                            await Navigation.PushModalAsync(new BlueNavigationPage(
                                new Views.Auth.UpdateTerms(termsResp.Terms.Where(t => !t.Accepted).ToList())));
                            return;
                        }

                        // Handle Contract page
                        var response = await App.ServiceManager.Client.PostAsync(new UserContracts());
                        // Having any contract sets the global HasContract flag and opens the menu
                        // on a new AllBills page; with none, the menu receives null.
                        if (response.Contracts.Any())
                        {
                            App.HasContract = true;
                            var firstBill = new AllBills();
                            Application.Current.MainPage = new MenuPageContainer(firstBill);
                        }
                        else
                        {
                            Application.Current.MainPage = new MenuPageContainer(null);
                        }
                    }
                    catch (WebException)
                    {
                        // A failed terms or contracts request goes to the outer handler, so the
                        // user is not left on the splash.
                        throw;
                    }
                    catch (WebServiceException ex)
                    {
                        // A 401 resets the user status with no alert. Other service errors show
                        // their message, then execution continues to FreeMyDocPath.
                        if (ex.StatusCode == 401)
                        {
                            App.ResetUserStatus();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                        }
                    }
                }
                else
                {
                    Application.Current.MainPage = new WalkThroughCarousel.Container();
                }
                // Reached after authentication fails or the contract step finishes, but not after
                // the terms return or an outer catch.
                DependencyService.Get<IDbPathHelper>().FreeMyDocPath();
            }
            catch (WebException ex)
            {
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                // Logout runs after the alert is dismissed, so the user sees the message before
                // the session is cleared. Without a connection there is no server to log out
                // from, and the saved sign-in is kept for the next start.
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    await App.ServiceManager.Logout();
                }
                // After any connection error the login page is shown inside a navigation page with
                // a blue bar and white text.
                Application.Current.MainPage = new NavigationPage(new Auth.Login())
                {
                    BarBackgroundColor = Color.FromHex("109cd6"),
                    BarTextColor = Color.White
                };
            }
            catch (WebServiceException ex)
            {
                // Same 401 handling as the inner handler, here for service errors raised outside
                // the terms and contract requests.
                if (ex.StatusCode == 401)
                {
                    App.ResetUserStatus();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so it does nothing on this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
