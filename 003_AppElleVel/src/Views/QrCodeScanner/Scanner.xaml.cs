using App_ElleVel.Common;
using App_ElleVel.Models;
using App_ElleVel.ViewModels;
using SelleNo.Dto;
using Newtonsoft.Json;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace App_ElleVel.Views.QrCodeScanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Scanner : ContentPage
    {
        private ZXingScannerView zxing;

        private ValueWrapper<string> QRcodeValue = new ValueWrapper<string>();

        private ValueWrapper<int> CodCLienteValue = new ValueWrapper<int>();

        private BaseViewModel _viewModel = new BaseViewModel();

        public Scanner()
        {
            // An empty back button title shows only the arrow on the pages pushed from here.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            BindingContext = _viewModel;
            InitializeComponent();

            // Questa parte serve per creare il componente ZXing che permetterà la lettura del codice QR
            MobileBarcodeScanningOptions options = new MobileBarcodeScanningOptions
            {
                AutoRotate = false,
                TryHarder = true,
                PossibleFormats = new List<BarcodeFormat>
                {
                    ZXing.BarcodeFormat.QR_CODE//codice che identifica la tipologia del codice letto
                },
                UseNativeScanning = true
            };
            zxing = new ZXingScannerView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    // Settings the options how the zing bar code will be analized.
                    Options = options
                };

            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Stops analysis at the first read so that one QR code does not trigger
                    // several requests while the server call runs.
                    zxing.IsAnalyzing = false;
                    AddContract(result.Text);
                });

            mainContent.Children.Add(zxing);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            //se la variabile esiste chiama il metodo AddContract

            if (!string.IsNullOrEmpty((string)QRcodeValue))
            {
                // QRcodeValue and CodCLienteValue are passed to InsertQRManual, and on return they
                // hold the code typed there, so that code is sent instead of asking again. It is
                // sent once: a later appearance asks again.
                AddContract((string)QRcodeValue, (int)CodCLienteValue);
                QRcodeValue.Value = null;
            }
            else
            { 
                //Se non c'è ScanData chiedi se vuoi continuare a scansionare o digitare il codice.
                bool Continue = await DisplayAlert("Riconoscimento bolletta", "Inquadra il QR code presente in alto a destra nella tua bolletta DALLERIX Energia successiva al 01/03/2018", "Continua", "Digita codice");
                if (Continue)
                {
                    //Inizia a scansionare
                    zxing.IsScanning = true;
                    // A code read before stopped the analysis; it starts again with the scan.
                    zxing.IsAnalyzing = true;
                }
                else
                {
                    //Porta alla pagina dove viene effettuato l'inserimento manuale del QrCode.
                    await Navigation.PushAsync(new InsertQRManual(QRcodeValue, CodCLienteValue));
                }
            }


            
        }

        protected override void OnDisappearing()
        {
            //blocca la scansione all'uscita dalla pagina
            zxing.IsScanning = false;
            base.OnDisappearing();
        }

        // Accende/spegne il flash dello smartphone
        void FlashButtonClicked(object sender, EventArgs args)
        {
            zxing.ToggleTorch();
        }
        /// <summary>
        /// Sends the scanned or typed code to the server; codCliente stays null for camera scans.
        /// On success the confirmed contract page is pushed.
        /// </summary>
        private async void AddContract(string qrcode, int? codCliente= null)
        {
            // Shows the dark overlay and spinner bound to IsLoading, which also cover the camera
            // and the flash button.
            _viewModel.IsLoading = true;
            try
            {
                var response = await App.ServiceManager.Client.PostAsync<AddContractToCustomerResponse>(new AddContractToCustomer
                {
                    QRcode = qrcode,
                    CodCliente = codCliente
                });

                await Navigation.PushAsync(new QRSuccess(response.Contract.ConvertTo<Models.Contract>()));
            }
            catch (WebException)
            {
                // A timeout or any other connection failure is reported to the user here.
                await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");

                // Analysis was switched off when the code was read, so it has to be switched back
                // on to allow another scan.
                zxing.IsAnalyzing = true;
            }
            catch (WebServiceException ex) when (ex.StatusCode == 401) // 401 Unauthorized
            {
                // A 401 means the session is no longer valid, so the user status is reset rather
                // than an error being shown.
                App.ResetUserStatus();
            }
            catch (WebServiceException ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                zxing.IsAnalyzing = true;
            }
            catch (Exception)
            {
                throw;
            }
            // Reached after a success or a handled error; after a rethrow of an unexpected error
            // the overlay stays visible.
            _viewModel.IsLoading = false;
        }
    }
}
