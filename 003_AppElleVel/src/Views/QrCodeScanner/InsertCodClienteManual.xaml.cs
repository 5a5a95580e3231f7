/*
 * Page for typing a client code by hand: on a valid entry it stores the parsed number in a wrapper
 * shared with whoever opened the page, then closes itself and the page beneath it.
 */
using App_ElleVel.Behaviors;
using App_ElleVel.Common;
using App_ElleVel.CustomRenderer;
using App_ElleVel.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.QrCodeScanner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsertCodClienteManual : ContentPage
    {
        /// <summary>
        /// Shared with the code that created this page; Value is written only when parsing
        /// succeeds.
        /// </summary>
        ValueWrapper<int> _codClienteValue;

        public InsertCodClienteManual(ValueWrapper<int> codClienteValue)
        {
            _codClienteValue = codClienteValue;
            BindingContext = new BaseViewModel() { IsLoading = false };
            InitializeComponent();
        }

        async void CodeInsertedClicked(object sender, EventArgs args)
        {
            // The validator only checks presence; text that is non-numeric or beyond int range
            // gets the same message as an empty field.
            if (codClienteValidator.IsValid && int.TryParse(codCliente.Text, out var code))
            {
                _codClienteValue.Value = code;
                // Drops the page just below this one before popping, so stack [A, B, this] ends as
                // [A]; this needs at least two pages on the stack.
                this.Navigation.RemovePage(this.Navigation.NavigationStack.ElementAt(this.Navigation.NavigationStack.Count - 2));
                await this.Navigation.PopAsync();
                return;
            }
            await DisplayAlert("Attenzione", "Compilare i campi necessari per poter proseguire.", "Ok");
        }
    }
}
