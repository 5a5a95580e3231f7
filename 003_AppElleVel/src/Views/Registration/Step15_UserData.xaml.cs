/*
 * Registration page that validates the user-data fields and, if they pass, opens the terms page
 * with the same view model, taken from this page's binding context; otherwise it shows an alert.
 */
using System;
using App_ElleVel.ViewModels;
using App_ElleVel.ViewModels.Registration;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Registration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Step15_UserData : ContentPage
    {
        /// <summary>
        /// Stays null until a binding context is set, and then the terms page would get a null
        /// context.
        /// </summary>
        private NewAccountViewModel _viewModel;

        public Step15_UserData()
        {
            InitializeComponent();
        }

        async void GoOnClicked(System.Object sender, System.EventArgs args)
        {
            if (userdataRegisterFieldsView.CheckValidation())
            {
                await Navigation.PushAsync(new Step2_Terms
                {
                    BindingContext = _viewModel
                });
            }
            else
            {
                await DisplayAlert("Attenzione", "Compila correttamente i campi necessari", "Ok");
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A binding context of any other type makes this cast throw; a null context becomes
            // null.
            _viewModel = (NewAccountViewModel)BindingContext;
        }
    }
}
