/*
 * Each time the page appears, it fetches the current user's data from the server, converts it to
 * the app's user data type, and stores it both in the page and in the session. Its buttons open
 * edit pages for password, contacts and personal data, and the last two receive the loaded data. A
 * shared view model bound to the page carries the loading flag.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using App_ElleVel.ViewModels;
using DataCommon = App_ElleVel.Common;

using SelleNo.Dto;
using ServiceStack;


namespace App_ElleVel.Views.DallerixID
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModifyDallerixID : ContentPage
	{
        BaseViewModel _viewModel = new BaseViewModel();
        /// <summary>
        /// Starts as an empty instance, so the edit pages still get an object if loading fails.
        /// </summary>
        DataCommon.DallerixIdUserData _userdata = new DataCommon.DallerixIdUserData();

        public ModifyDallerixID()
		{
            if (Device.RuntimePlatform == Device.Android)
            {
                Title = "Modifica Account";
            }
            else
            {
                Title = "Modifica Account";
            }

            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = _viewModel;

            InitializeComponent();
		}

        protected override async void OnAppearing()
        {
            // Awaited before the base call, so the data reloads on every appearance, including
            // after returning from an edit page.
            await Initialize();
            base.OnAppearing();
        }

        // LOADING AND INITIALISATION
        private async Task Initialize()
        {
            try
            {
                _viewModel.IsLoading = true;

                GetUserDataResponse _tmpdata = await App.ServiceManager.Client
                                                    .SendAsync(new GetUserData());

                _userdata = _tmpdata.ConvertTo<DataCommon.DallerixIdUserData>();
                // Updating the session keeps the server's latest user data available beyond this
                // page.
                App.ServiceManager.Session.UserData = _userdata;


            }
            catch (WebException)
            {
                // A timeout or any other network failure keeps the previously loaded _userdata.
                await Application.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                return;
            }
            catch (WebServiceException webEx)
            {
                // On an unauthorized response, the user status is reset instead of showing an
                // alert.
                if (webEx.StatusCode == 401)
                {
                    App.ResetUserStatus();
                    return;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Attenzione", webEx.Message, "Ok");
                    return;
                }
            }
            catch (Exception)
            {
                // stacktrace
                throw;
            }
            finally
            {
                // Runs on every exit path, including the early returns and the rethrow, so the
                // loading flag is always cleared.
                _viewModel.IsLoading = false;
            }
        }

        async void ModifyPasswordClicked(object sender, EventArgs arg)
        {
            await Navigation.PushAsync(new ModifyPassword());
        }

        async void ModifyContactsClicked(object sender, EventArgs arg)
        {
            // Passes whatever user data was last loaded.
            await Navigation.PushAsync(new ModifyContacts(_userdata));
        }

        async void ModifyDataClicked(object sender, EventArgs arg)
        {
            await Navigation.PushAsync(new ModifyData(_userdata));
        }
    }
}
