/*
 * Carousel page whose two button handlers each open an auth screen modally, built with the
 * argument true and wrapped in a BlueNavigationPage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.WalkThroughCarousel.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page4 : ContentView
    {
        public Page4 ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Event handlers must return void, so this is async void and awaits the modal push.
        /// </summary>
        async void LoginClicked(object sender, System.EventArgs args)
        {
            await Navigation.PushModalAsync(new App_ElleVel.CustomRenderer.BlueNavigationPage(new Views.Auth.Login(true)));
        }

        /// <summary>
        /// Same pattern as LoginClicked, but opens the first registration step.
        /// </summary>
        async void NewAccountClicked(object sender, System.EventArgs args)
        {
            await Navigation.PushModalAsync(new App_ElleVel.CustomRenderer.BlueNavigationPage(new App_ElleVel.Views.Registration.Step1_NewAccount(true)));
        }
    }
}
