/*
 * Shows the terms-and-conditions step of account registration and lets the user move on only after
 * accepting them. The constructor starts loading the terms from the server, covering the page with
 * a loading overlay until the request ends. The view model arrives through BindingContext and is
 * handed unchanged to the verification step on confirm.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;
using System.Net;
using System.Linq;
using Service = SelleNo.Dto;


using ServiceStack;
using App_ElleVel.ViewModels.Registration;
using App_ElleVel.Views.CommonTemplates;

namespace App_ElleVel.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step2_Terms : ContentPage
    {
        NewAccountViewModel _viewModel;
        public Step2_Terms()
        {
            NavigationPage.SetBackButtonTitle(this, "");
            InitializeComponent();
            // Must follow InitializeComponent, since the load touches the overlay and termsView;
            // its Task is not awaited, so the constructor returns at the first await inside.
            GetTermsConditions();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A direct cast, so a null context leaves _viewModel null and any other type throws
            // InvalidCastException.
            _viewModel = (NewAccountViewModel)BindingContext;

        }
        private async void OnCancelClicked(object sender, EventArgs args)
        {

            await Navigation.PopAsync();
        }

        private async void OnConfirmClicked(object sender, System.EventArgs args)
        {
            // Passing the same view model instance keeps the data entered so far for the
            // verification step.
            if (termsView.TermsAccepted()) { 
                await Navigation.PushAsync(new Step3_Verification() { BindingContext = _viewModel });

            }
            else
            {
                await DisplayAlert("", "E' necessario accettare i termini d'uso e le condizioni relative alla privacy", "Ok");
            }

        }

        private async Task GetTermsConditions()
        {
            syncBackground.IsVisible = true;
            syncIndicator.IsVisible = true;
            var terms = string.Empty;
            try
            {
                var responseTerms = await App.ServiceManager.Client.SendAsync<Service.GetTermsResponse>(new Service.GetTerms()
                {
                    FromApp = true
                }
                );

                if (responseTerms != null)
                {
                    // Each lookup takes the first entry matching both type and application; when
                    // none matches, ?. yields null, which the IsNullOrEmpty checks below skip.
                    var termsUdg = responseTerms.Terms.FirstOrDefault(t => t.Type == JalbeTra.TermsType.Condition && t.Application == JalbeTra.TermsApplication.Energia)?.Terms;
                    var termsCookies = responseTerms.Terms.FirstOrDefault(t => t.Type == JalbeTra.TermsType.Privacy && t.Application == JalbeTra.TermsApplication.Energia)?.Terms;

                    var termsUdgDevices = responseTerms.Terms.FirstOrDefault(t => t.Type == JalbeTra.TermsType.Condition && t.Application == JalbeTra.TermsApplication.DallerixID)?.Terms;
                    var termsCookiesDevices = responseTerms.Terms.FirstOrDefault(t => t.Type == JalbeTra.TermsType.Privacy && t.Application == JalbeTra.TermsApplication.DallerixID)?.Terms;

                    // Order is app terms, app privacy, account terms and privacy, each followed
                    // by a line break. If all four are empty, the label is set to an empty string.
                    terms += !string.IsNullOrEmpty(termsUdg) ? termsUdg + "<br>" : string.Empty;
                   terms += !string.IsNullOrEmpty(termsCookies) ? termsCookies + "<br>" : string.Empty;
                   terms += !string.IsNullOrEmpty(termsUdgDevices) ? termsUdgDevices + "<br>" : string.Empty;
                    terms += !string.IsNullOrEmpty(termsCookiesDevices) ?termsCookiesDevices + "<br>" : string.Empty;
                }

                // The label is found by name inside termsView's content; if it is missing, the
                // fetched text is discarded without error.
                var label = termsView.Content.FindByName<Label>("textTerms");

                if (label != null)
                {
                    label.Text = terms;
                }
            }
            catch (WebException)
            {
                // A timeout or any other network error gets a retry message.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                // A 401 resets the user status instead of showing the server message.
                if (ex.StatusCode == (int)HttpStatusCode.Unauthorized)
                {
                    App.ResetUserStatus();
                }
                else
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
            }
            catch (Exception)
            {
                // Any other exception is rethrown, but the finally block below still runs first.
                throw;
            }
            finally
            {
                // Runs on success, on handled errors and on rethrow, so the overlay never stays
                // visible after the request ends.
                syncBackground.IsVisible = false;
                syncIndicator.IsVisible = false;
            }

        }


    }
}
