/*
 * Shows the customer's bills through an AllBillsViewModel that also serves as the binding context.
 * The list reloads on appearing only when App.UpdateBills is set, and a notice alert appears until
 * App.AlertWiewd is set. Tapping a bill offers two actions: download its PDF through the service
 * client, or fetch and open its contract detail. Paid-bill updates arrive through MessagingCenter
 * and are forwarded to the view model until Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App_ElleVel.Helpers;
using App_ElleVel.Models;
using App_ElleVel.Views.Contracts;
using App_ElleVel.Views.Payment;
using SelleNo.Dto;
using ServiceStack;
using App_ElleVel.ViewModels.Bills;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill = App_ElleVel.Models.Bill;

namespace App_ElleVel.Views.Bills
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllBills : ContentPage, IDisposable
    {
        readonly AllBillsViewModel _viewModel;
        public AllBills()
        {
            // Clearing the flag at construction keeps the first OnAppearing from refreshing a
            // freshly built page, so only a later set of the flag causes a reload.
            App.UpdateBills = false;

            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The view model is assigned before InitializeComponent so the XAML bindings resolve
            // against it when the page is built.
            BindingContext = _viewModel = new AllBillsViewModel();
            InitializeComponent();
            // The subscription is keyed on this page and keeps delivering while the page is
            // hidden, until Dispose removes it.
            MessagingCenter.Subscribe<List<Bill>>(this, "UpdateBillPaid", sender => { 
                _viewModel.RaiseBillPaidChange(sender);
            });
        }

        protected override async void OnAppearing()
        {
            // The flag is consumed once, so one set of App.UpdateBills yields exactly one reload.
            if (App.UpdateBills)
            {
                _viewModel.RefreshBills.Execute(this);
                App.UpdateBills = false;
            }

                if (!App.AlertWiewd) {
                const string txt = "A seguito dell'acquisizione del 70% di DALLERIX Energia, da parte del gruppo Dalvovex, i servizi on-line della tua Area Clienti cambiano!\r\n\r\nDal 25 ottobre 2024 in questa area riservata potrai solo visualizzare e scaricare le tue vecchie bollette (emesse prima di novembre 2024) oltre a modificare i dati del tuo account.\r\n\r\nPer consultare le tue nuove bollette (emesse da novembre 2024 in poi), effettuare i relativi pagamenti, gestire le tue forniture, visualizzare i consumi e inviare l’autolettura dovrai fare accesso alla nuova Area Clienti DALLERIX";
                var flag = await DisplayAlert("Attenzione", txt, "Scopri", "Chiudi");
                if (flag) {
                    Device.OpenUri(new Uri("https://energy-provider.example/digital/"));
                }
                // The flag is set whichever button was chosen, so the notice is not repeated while
                // App.AlertWiewd stays true.
                App.AlertWiewd = true;
            }
            base.OnAppearing();
        }


        async void BillClicked(ListView sender, EventArgs args)
        {
            var billSelected = (Bill)sender.SelectedItem;

            string action;
            // Android options carry a leading "- ", and the switch removes dashes and trims, so
            // both platforms reach the same case labels. Cancel yields "Annulla" and dismissal may
            // yield null, and neither matches a case.
            if (Device.RuntimePlatform == "Android")
                action = await DisplayActionSheet(null, "Annulla", null, "- Scarica PDF Bolletta", "- Apri dettaglio Contratto");
            else
                action = await DisplayActionSheet(null, "Annulla", null, "Scarica PDF Bolletta", "Apri dettaglio Contratto");

            try
            {
                switch (action?.Replace("-", "").Trim())
                {
                    case "Scarica PDF Bolletta":
                        _viewModel.IsLoading = true;
                        var billPdfResponse = await App.ServiceManager.Client.PostAsync<DownloadBillPdfResponse>(new DownloadBillPdf
                        {
                            BillNumber = billSelected.BillNumber,
                            BillYear = billSelected.BillYear,
                            BillType = billSelected.BillType,
                            CodCliente = billSelected.CodCliente
                        });
                        var fileName =
                            DependencyService.Get<IDbPathHelper>().SaveMyDocPath(
                                billPdfResponse.FileName, billPdfResponse.BillPdf);

                        // An empty path from the save stops the download quietly, and the finally
                        // block still clears the loading indicator.
                        if (string.IsNullOrEmpty(fileName))
                            break;
                        // Android hands the saved file to an external viewer by file URI, while
                        // other platforms show it in BillPdfWebView.
                        if (Device.RuntimePlatform == "Android")
                        {
                            Device.OpenUri(new Uri("file://" + fileName));
                            break;
                        }
                        await Navigation.PushAsync(new BillPdfWebView(fileName));
                        break;
                    case "Apri dettaglio Contratto":
                        _viewModel.IsLoading = true;
                        var contResponse = await App.ServiceManager.Client.PostAsync<ContractDetailsResponse>(new ContractDetails
                        {
                            CodCliente = billSelected.CodCliente
                        });
                        await Navigation.PushAsync(new ContractDetail(contResponse.Contract.ConvertTo<Models.Contract>(), false, false));
                        break;
                }
            }
            catch (System.Net.WebException)
            {

                // A timeout or any other network failure gets a retry message.
                await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (ServiceStack.WebServiceException httpErr)
            {
                // A 401 resets the user status instead of showing the server message.
                if (httpErr.StatusCode == 401)
                {
						await App.ResetUserStatus();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", httpErr.Message, "Ok");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // This runs on success, on the early breaks and on every error path, so the
                // loading indicator never stays on.
                _viewModel.IsLoading = false;
            }
        }

        async void PayAllClicked(object sender, EventArgs args)
        {


            // Only bills whose Payed holds false are included, so of bills with Payed true, false
            // and null, just the false one is paid.
            await Navigation.PushAsync(new PaymentSummary((_viewModel.Bills.Where(b => b.Payed.HasValue && !b.Payed.Value).ToList())));
        }

        public void Dispose()
        {
            // Without this call the page stays subscribed and keeps receiving paid-bill updates.
            MessagingCenter.Unsubscribe<List<Bill>>(this, "UpdateBillPaid");

        }
    }
}
