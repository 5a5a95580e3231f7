/*
 * Shows the bills chosen for payment and, on pay, asks the server for a bank payment URL for them,
 * then opens a web view with that URL and the same bills. The view model is both the binding
 * context and the source of the bills. Its IsLoading flag is raised for the request and cleared on
 * every path.
 */
using App_ElleVel.Models;
using App_ElleVel.ViewModels.Payment;
using SelleNo.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentSummary : ContentPage
    {
        PaymentViewModel _viewModel;
        public PaymentSummary(List<Models.Bill> billsToPay)
        {
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = _viewModel = new PaymentViewModel(billsToPay);
            InitializeComponent();
        }

        private async void PayNowClicked(object sender, EventArgs args)
        {
            try
            {
                _viewModel.IsLoading = true;

                // Each bill is sent as number, type and year only, with App's success and error
                // URLs.
                var response = await App.ServiceManager.Client.PostAsync(new GetBillPaymentUrl { SuccessUrl = App.PAYMENTCOMPLETEURL, ErrorUrl = App.PAYMENTERRORURL, BillsToPay = _viewModel.BillsToPay.Select(b => new BillPaymentInfo { BillNumber = b.BillNumber, BillType = b.BillType, BillYear = b.BillYear}).ToList() });
                if (!string.IsNullOrEmpty(response.Url))
                {
                    // ToList hands the web view its own list, not the view model's collection.
                    await Navigation.PushAsync(new PaymentWebView(response.Url, _viewModel.BillsToPay.ToList()));
                }
                else
                {
                    // No payment page to open: the user is told, as for a failed connection.
                    await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore connessione al server della banca, riprovare", "OK");
                }
            }
            catch (WebException)
            {
                await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
            }
            catch (ServiceStack.WebServiceException sex)
            {
                // A 401 resets the user status with no alert; other service errors show the
                // server's message.
                if (sex.StatusCode == 401)
                {
                    App.ResetUserStatus();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", sex.Message, "Ok");
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged, and the finally block still clears
                // IsLoading.
                throw;
            }
            finally
            {
                _viewModel.IsLoading = false;
            }
        }
    }
}
