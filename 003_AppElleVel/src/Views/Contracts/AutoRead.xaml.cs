/*
 * A Xamarin.Forms page lets the user enter a meter self-reading for one gas supply and submit it.
 * The constructor creates the view model and sets it as the binding context before the XAML is
 * loaded. The submit handler validates the input and asks for confirmation when the value is below
 * the last stored reading. It then sends an InsertSelfReading request, broadcasts the supply under
 * "UpdateAutoRead", thanks the user and pops the page. The picker handler keeps the view model's
 * selected supply in step with the picker.
 */
using System;
using App_ElleVel.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ServiceStack;
using System.Net;
using App_ElleVel.ViewModels.Contract;
using System.Collections.Generic;
using SelleNo.Dto;
using GasContractSupply = App_ElleVel.Models.GasContractSupply;

namespace App_ElleVel.Views.Contracts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoRead : ContentPage
    {
        private AutoReadViewModel _viewModel;
        public AutoRead(Models.Contract contract, GasContractSupply selectedSupply, List<GasContractSupply> supplies)
        {
            BindingContext = _viewModel = new AutoReadViewModel(contract, selectedSupply, supplies);
            InitializeComponent();
        }

        void ChangeServiceClicked(object sender, EventArgs args)
        {
            // Focus on the services picker is queued onto the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                services.Focus();
            });
        }

        async void AutoReadInsertedClicked(object sender, EventArgs args)
        {
            if (autoReadValidator.IsValid)
            {
                _viewModel.IsLoading = true;
                try
                {
                    // A missing stored reading counts as 0; with a stored 1200 and an entered
                    // 1150, the user must confirm before sending.
                    if (_viewModel.AutoReadValue < _viewModel.SelectedSupply.AutoReadValue.GetValueOrDefault())
                    {
                        bool answer =
                            await DisplayAlert("Attenzione",
                                "Il valore inserito è inferiore all'ultima autolettura rilevata a sistema. Sei sicuro di voler confermare ugualmente l'inserimento?",
                                "Conferma", "Annulla");
                        if (!answer)
                        {
                            // The loading flag is cleared here because the early return skips the
                            // reset after the try block.
                            _viewModel.IsLoading = false;
                            return;
                        }
                    }
                    await App.ServiceManager.SendOneWayAsync(new InsertSelfReading
                    {
                        CodServizio = _viewModel.SelectedSupply.CodServizio,
                        CodCliente = _viewModel.SelectedSupply.CodCliente,
                        Value = _viewModel.AutoReadValue
                    });

                    // The supply is broadcast only after the send completes without throwing.
                    MessagingCenter.Send(_viewModel.SelectedSupply, "UpdateAutoRead");

                    await DisplayAlert("Grazie",
                        "La tua autolettura sarà inviata al Distributore di zona e, se validata, verrà utilizzata per il calcolo della prossima bolletta.",
                        "Ok");
                    await Navigation.PopAsync();

                }
                catch (WebException)
                {
                    // A timeout or any other network failure gets a retry message.
                    await DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                }
                catch (WebServiceException ex)
                {
                    // A 401 resets the user status instead of showing the server message.
                    if (ex.StatusCode == 401)
                    {
                        App.ResetUserStatus();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Attenzione", ex.Message, "Ok");
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // Reached after a successful send or after a handled web error.
                _viewModel.IsLoading = false;
            }
            else
            {
                await DisplayAlert("Attenzione", "Compilare i campi necessari per l'autolettura", "Ok");
            }

        }

        void OnServiceChanged(object sender, EventArgs e)
        {
            // An index of -1 means nothing is selected, so the first item is selected instead,
            // which keeps the lookup below from using a negative index.
            if (((Picker)sender).SelectedIndex < 0)
            {
                ((Picker)sender).SelectedIndex = 0;
            }

            _viewModel.SelectedSupply = (GasContractSupply)((Picker)sender).ItemsSource[((Picker)sender).SelectedIndex];
        }
    }
}
