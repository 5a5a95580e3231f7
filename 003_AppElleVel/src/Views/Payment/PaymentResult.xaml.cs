/*
 * Shows a payment outcome page that is pushed modally; the end button sets App.UpdateDasboard only
 * when the payment succeeded, then closes the modal.
 */
using System;

using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentResult : ContentPage
    {
        private bool _isOk;
        public PaymentResult(bool isOk)
        {
            _isOk = isOk;
            InitializeComponent();
        }

        async void EndClicked(object sender, EventArgs args)
        {
            if (_isOk)
            {
                App.UpdateDasboard = true;
            }
            // Closing assumes this page was pushed with PushModalAsync.
            await Navigation.PopModalAsync();
        }
    }
}
