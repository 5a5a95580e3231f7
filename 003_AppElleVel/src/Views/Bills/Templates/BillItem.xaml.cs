/*
 * Shows one bill, optionally hiding the client code, and when its pay control is tapped opens a
 * payment summary for that bill alone.
 */
using App_ElleVel.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Bills.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillItem : ContentView
    {
        public BillItem(bool showCodCliente = true, bool hidePayButton = false)
        {
            InitializeComponent();

            codCliente.IsVisible = showCodCliente;
        }

        private async void PayClicked(object sender, EventArgs args)
        {
            // The bill comes in as the tap gesture's parameter.
            Bill b = (Bill)((TappedEventArgs)args).Parameter;
            if (b == null) return;

            // A bill with no payment status stops here, as does a paid one, so only bills marked
            // unpaid go on.
            if (!b.Payed.HasValue) return;
            if (b.Payed.Value) return;

            // The summary is pushed onto the detail page's stack, with a one-item list.
            await (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new Payment.PaymentSummary(new List<Bill>() { b }));


        }
    }
}
