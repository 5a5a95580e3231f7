/*
 * Shows a contract's bills and lets the user act on one of them. Tapping a bill opens an action
 * sheet that can download that bill's PDF or open the contract detail page, both through service
 * calls that raise the view model's loading flag while they run. Pay-all sends the unpaid bills to
 * the payment summary. While the page is alive it listens for "UpdateBillPaid" messages and passes
 * them to the view model, and Dispose removes that listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.ViewModels.Bills;
using App_ElleVel.Models;
using App_ElleVel.Views.Payment;
using Microsoft.AppCenter.Analytics;
using drawing = System.Drawing;
using App_ElleVel.Views.Contracts;
using SelleNo.Dto;
using ServiceStack;
using System.Net;
using ServiceStack.Text;
using static App_ElleVel.ViewModels.Bills.ContractBillsViewModel;
using App_ElleVel.Helpers;
using Bill = App_ElleVel.Models.Bill;

namespace App_ElleVel.Views.Bills
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractBills : ContentPage, IDisposable
    {
        private ContractBillsViewModel _viewModel;

        public ContractBills(Models.Contract contract, IBaseSupply preferredSupply, int otherSupplyCount)
        {
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // The binding context is set before InitializeComponent so the XAML bindings resolve
            // against this view model as soon as they are created.
            BindingContext = _viewModel = new ContractBillsViewModel(contract, preferredSupply, otherSupplyCount);
            InitializeComponent();

            // The subscription keeps this page referenced until Dispose unsubscribes it, so the
            // owner must dispose the page when it is done with it.
            MessagingCenter.Subscribe<List<Bill>>(this, "UpdateBillPaid", (sender) =>
            {
                _viewModel.RaiseBillPaidChange(sender);
            });
        }

        private async void BillClicked(ListView sender, EventArgs args)
        {
            var billSelected = sender.SelectedItem as Bill;

            string action;
            // Android labels get a "- " prefix for display only; the switch strips the hyphen and
            // trims, so "- Scarica PDF Bolletta" maps to the same case as the plain label.
            if (Device.RuntimePlatform == "Android")
            {
                action = await DisplayActionSheet(null, "Annulla", null, new string[]
                {
                "- Scarica PDF Bolletta",
                "- Apri dettaglio Contratto"
                });
            }
            else
            {
                action = await DisplayActionSheet(null, "Annulla", null, new string[]
                {
                "Scarica PDF Bolletta",
                "Apri dettaglio Contratto"
                });
            }

            try
            {
                // Cancelling gives "Annulla" and dismissing may give null; both fall through to
                // the default case and do nothing.
                switch (action?.Replace("-", "").Trim())
                {
                    case "Scarica PDF Bolletta":
                        _viewModel.IsLoading = true;

                        var pdfResult = await App.ServiceManager.Client.PostAsync(new DownloadBillPdf()
                        {
                            BillNumber = billSelected.BillNumber,
                            BillYear = billSelected.BillYear,
                            BillType = billSelected.BillType,
                            CodCliente = billSelected.CodCliente
                        });
                        // The platform helper writes the PDF bytes to local storage and returns
                        // the path; an empty path means nothing is opened.
                        var pdfPath = DependencyService.Get<IDbPathHelper>().SaveMyDocPath(pdfResult.FileName, pdfResult.BillPdf);

                        if (!string.IsNullOrEmpty(pdfPath))
                        {
                            if (Device.RuntimePlatform == "Android")
                            {
                                Device.OpenUri(new Uri("file://" + pdfPath));
                            }
                            else
                            {
                                await Navigation.PushAsync(new BillPdfWebView(pdfPath));
                            }
                        }

                        break;
                    case "Apri dettaglio Contratto":
                        _viewModel.IsLoading = true;

                        var contractResult = await App.ServiceManager.Client.PostAsync(new ContractDetails()
                        {
                            CodCliente = billSelected.CodCliente
                        });
                        // The returned contract DTO is mapped onto the app's own Contract model
                        // before the detail page is built.
                        await Navigation.PushAsync(new ContractDetail(contractResult.Contract.ConvertTo<Models.Contract>(), false, false));
                        break;
                    default:
                        break;
                }
            }
            catch (WebException)
            {
                // A timeout or any other network failure gets a retry alert.
                await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (WebServiceException ex)
            {
                // A 401 resets the user's session state instead of showing an alert; the finally
                // block still clears the loading flag.
                if (ex.StatusCode == 401)
                {
                    App.ResetUserStatus();
                    return;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                }
            }
            catch (Exception)
            {
                // Any other error is rethrown, but only after the finally block has turned the
                // loading indicator off.
                throw;
            }
            finally
            {
                _viewModel.IsLoading = false;
            }
        }

        private async void PayAllClicked(object sender, EventArgs args)
        {
            // Only bills explicitly marked unpaid are included; a bill whose Payed value is null
            // is left out.
            await Navigation.PushAsync(new PaymentSummary(_viewModel.Bills.Where(b => b.Payed != null && b.Payed == false).ToList()));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<List<Bill>>(this, "UpdateBillPaid");
        }
    }
}
