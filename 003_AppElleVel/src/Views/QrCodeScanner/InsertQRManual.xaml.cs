/*
 * Lets the user type a QR code by hand instead of scanning it. When the validator passes, the text
 * is written into a caller-supplied wrapper and the page pushes InsertCodClienteManual, handing on
 * the second wrapper for that page to fill.
 */
using System;
using App_ElleVel.Common;
using App_ElleVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace App_ElleVel.Views.QrCodeScanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsertQRManual : ContentPage
    {
        /// <summary>
        /// Results leave this page through these wrappers' Value, not through a return value.
        /// </summary>
        private ValueWrapper<String> _QRcodeValue;
        private ValueWrapper<int> _codClienteValue;

        public InsertQRManual(ValueWrapper<String> QRcodeValue,
            ValueWrapper<int> codClienteValue)
        {
            _QRcodeValue = QRcodeValue;
            _codClienteValue = codClienteValue;
            InitializeComponent();
            BindingContext = new BaseViewModel()
            {
                IsLoading = false
            };
            // Attaches the effect registered under this name to the qrcode entry.
            qrcode.Effects.Add(Effect.Resolve("App_ElleVel.UpperCaseEffect"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        async void QRcodeInsertedClicked(object sender, EventArgs args)
        {
            if (qrCodeValidator.IsValid)
            {
                // Stored before navigating, so the code is already set while the next page is
                // shown.
                _QRcodeValue.Value = qrcode.Text;
                await Navigation.PushAsync(new InsertCodClienteManual(_codClienteValue));
            }
            else
            {
                // On invalid input nothing is stored and navigation does not happen.
                await DisplayAlert("Attenzione", "Compilare i campi necessari per poter proseguire.", "Ok");
            }
        }
    }
}
