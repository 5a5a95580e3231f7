/*
 * Lets the user edit their account data and save it to the server. The page binds a view model
 * built from the given data. On confirmation it validates the fields, posts the converted data,
 * stores the server's reply as the session's user data and returns to the previous page.
 */
using System;
using System.Net;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelleNo.Dto;

using App_ElleVel.Common;
using App_ElleVel.ViewModels;

using ServiceStack;

namespace App_ElleVel.Views.DallerixID
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ModifyData : ContentPage
	{
        private DallerixUserdataViewModel _viewModel;
        
		public ModifyData (DallerixIdUserData userData)
		{
            // The view model becomes the binding context before InitializeComponent, so the XAML
            // bindings resolve against it when they are created.
            BindingContext = _viewModel = new DallerixUserdataViewModel(userData);

            InitializeComponent();
		}

        private async void OnCompleteClicked(object sender, EventArgs args)
        {
            if (userdataFieldsView.CheckValidation())
            {
                try
                {
                    _viewModel.IsLoading = true;

                    UpdateUserDataResponse updateResponse = 
                        await App.ServiceManager.Client.PostAsync<UpdateUserDataResponse>(_viewModel.UserData.ConvertTo<UpdateUserData>());

                    // The session keeps the copy returned by the server, not the locally edited
                    // one.
                    App.ServiceManager.Session.UserData = updateResponse.ConvertTo<DallerixIdUserData>();

                    await DisplayAlert("Modifica Dati", "Informazioni correttamente salvate.", "Ok");
                    await Navigation.PopAsync();
                }
                catch (WebException)
                {
                    // A timeout or any other connection failure gets a retry message.
                    await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                }
                catch (WebServiceException wse)
                {
                    // A 401 resets the user's status instead of showing an alert; any other
                    // service error shows the server's message.
                    if (wse.StatusCode == (int) System.Net.HttpStatusCode.Unauthorized)
                        App.ResetUserStatus();
                    else 
                        await Application.Current.MainPage.DisplayAlert("Attenzione", wse.Message, "Ok");
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // Runs on success, on handled errors and on the rethrow, so the loading flag
                    // is always cleared.
                    _viewModel.IsLoading = false;
                }
            }
            else
            {
                await DisplayAlert("Attenzione", "Compilare i campi necessari", "Ok");
            }
        }
	}
}
