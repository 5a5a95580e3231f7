/*
 * Shows the pending terms and privacy texts that a signed-in user must accept, then records the
 * acceptance on the server. The constructor merges the texts into one label of the embedded terms
 * view and hides that view's marketing section. The back button is disabled, so the page can only
 * be left through its two buttons. Confirm sends one acceptance per held term, then asks for the
 * user's contracts to pick the next main page, while Cancel resets the user status. Both handlers
 * show loading through the bound view model and turn network and service errors into alerts.
 */
using App_ElleVel.ViewModels;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.CommonTemplates;
using App_ElleVel.Views.Menu;
using Plugin.ShareFile;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateTerms : ContentPage
    {
        /// <summary>
        /// Every entry is kept, not only the ones displayed, and each becomes its own acceptance
        /// record on confirm.
        /// </summary>
        List<SelleNo.Dto.GenericTerms> _termsToAccept;
        /// <summary>
        /// Also the page's BindingContext, so setting IsLoading in the handlers is what the XAML
        /// sees.
        /// </summary>
        BaseViewModel _viewModel;

        /// <summary>
        /// Only the first Energia and DallerixID terms and privacy texts are shown, so duplicates
        /// of the same application and type are shown once.
        /// </summary>
        public UpdateTerms(List<SelleNo.Dto.GenericTerms> termsToAccept)
        {
            _termsToAccept = termsToAccept;
            BindingContext = _viewModel = new BaseViewModel();
            InitializeComponent();
            // Looked up by name inside the terms view's content; if no such label exists, the
            // merged text is built but never shown.
            Label termsText = this.termsView.Content.FindByName<Label>("textTerms");
            string value = string.Empty;
            string term1 = termsToAccept.FirstOrDefault(t => t.Application == JalbeTra.TermsApplication.Energia && t.Type == JalbeTra.TermsType.Condition)?.Terms;
            string privacy1 = termsToAccept.FirstOrDefault(t => t.Application == JalbeTra.TermsApplication.Energia && t.Type == JalbeTra.TermsType.Privacy)?.Terms;
            string term2 = termsToAccept.FirstOrDefault(t => t.Application == JalbeTra.TermsApplication.DallerixID && t.Type == JalbeTra.TermsType.Condition)?.Terms;
            string privacy2 = termsToAccept.FirstOrDefault(t => t.Application == JalbeTra.TermsApplication.DallerixID && t.Type == JalbeTra.TermsType.Privacy)?.Terms;
            // Order is fixed: Energia terms, privacy, DallerixID terms, privacy, each followed by a
            // "<br>" break; missing or empty texts are skipped, so an empty list leaves the label
            // blank.
            value += !string.IsNullOrEmpty(term1) ? $"{term1}<br>" : string.Empty;
            value += !string.IsNullOrEmpty(privacy1) ? $"{privacy1}<br>" : string.Empty;
            value += !string.IsNullOrEmpty(term2) ? $"{term2}<br>" : string.Empty;
            value += !string.IsNullOrEmpty(privacy2) ? $"{privacy2}<br>" : string.Empty;
            if (termsText != null)
            {
                termsText.Text = value;
            }

            // Terms acceptance here has no marketing choice, so the grid is hidden when the terms
            // view contains one.
            Grid marketingGrid = this.termsView.Content.FindByName<Grid>("marketingGrid");
            if (marketingGrid != null)
            {
                marketingGrid.IsVisible = false;
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so the user cannot leave without
        /// confirming or cancelling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        async void OnCancelClicked(object sender, EventArgs args)
        {
            try
            {
                this._viewModel.IsLoading = true;
                await App.ResetUserStatus();
            }
            catch (System.Net.WebException)
            {
                // A timeout or any other network failure gets a retry message.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (ServiceStack.WebServiceException wsex)
            {
                // An unauthorized reply resets the user status instead of showing the server
                // message.
                if (wsex.StatusCode == 401)
                {
                    App.ResetUserStatus();
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", wsex.Message, "Ok");
                }
            }
            catch (Exception)
            {
                // Any other exception is rethrown to the caller; the finally block still clears
                // the loading flag first.
                throw;
            }
            finally
            {
                this._viewModel.IsLoading = false;
            }
        }

        async void OnConfirmClicked(object sender, EventArgs args)
        {
            // Nothing is sent unless the terms view reports that the user ticked acceptance;
            // otherwise only the alert below is shown.
            if (this.termsView.TermsAccepted())
            {
                // Invio i termini approvati
                List<SelleNo.Dto.AcceptTerms> termAccepted = _termsToAccept.Select(t => new SelleNo.Dto.AcceptTerms()
                {
                    UserId = Guid.Parse(App.ServiceManager.Session.UserAuthId),
                    DallerixId = App.ServiceManager.Session.DallerixIDUserId,
                    VersionNumber = t.VersionNumber,
                    Type = t.Type,
                    Application = t.Application
                })
                .ToList();

                try
                {
                    this._viewModel.IsLoading = true;

                    // Requests go one at a time in list order; if one fails, the remaining terms
                    // are not sent and the main page is not replaced.
                    foreach (var term in termAccepted)
                    {
                        await App.ServiceManager.SendOneWayAsync(term); // Vado avanti solo dopo aver finito di salvare i termini accettati
                    }

                    // Only reached after every acceptance was sent; the answer decides the landing
                    // page.
                    var userContractResponse = await App.ServiceManager.Client.PostAsync<SelleNo.Dto.UserContractsResponse>(new SelleNo.Dto.UserContracts());

                    // For example, one or more contracts set HasContract and open AllBills inside
                    // the menu container, while zero contracts open the container with a null
                    // page.
                    if (userContractResponse.Contracts.Any())
                    {
                        App.HasContract = true;
                        Page mainPage = new App_ElleVel.Views.Bills.AllBills();

                        Application.Current.MainPage = new MenuPageContainer(mainPage);
                    }
                    else
                    {
                        Application.Current.MainPage = new MenuPageContainer(null);
                    }
                }
                catch (System.Net.WebException)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                }
                catch (ServiceStack.WebServiceException wsex)
                {
                    if (wsex.StatusCode == 401)
                    {
                        // Unlike the cancel handler, the reset here is awaited before the finally
                        // block runs.
                        await App.ResetUserStatus();
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", wsex.Message, "Ok");
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs on success, on handled errors and on rethrow alike, so the loading
                    // state never stays on.
                    this._viewModel.IsLoading = false;
                }
            }
            else
            {
                // termini non accettati
                await DisplayAlert("", "E' necessario accettare i termini d'uso e le condizioni relative alla privacy", "Ok");
            }
        }
    }
}
