/*
 * Builds a master-detail shell. The constructor creates the menu page, wires its list taps and
 * logout button, and then shows either the supplied page or the welcome page as the detail.
 * Tapping a menu item makes it the only selected item and then either swaps the detail page or
 * runs the item's action, after which the menu closes.
 */
using App_ElleVel.CustomRenderer;
using App_ElleVel.Views.Dashboard;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPageContainer : MasterDetailPage
    {
        /// <summary>
        /// detailPage must actually be a Page, or the cast throws; null falls back to the welcome
        /// page.
        /// </summary>
        public MenuPageContainer(object detailPage = null)
        {
            this.InitializeComponent();
            this.CreateMenuItems();
            if (detailPage != null)
                Detail = new BlueNavigationPage((Page)detailPage);
            else Detail = new BlueNavigationPage(new Wellcome());
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            var l = sender as ListView;
            // Taps whose item is not a MenuPageContainerMenuItem are ignored.
            var item = l.SelectedItem as MenuPageContainerMenuItem;
            if (item != null)
            {
                //Deselecting everything
                l.SelectedItem = null;
                // Every entry in ItemsSource must be a MenuPageContainerMenuItem, or this cast
                // throws.
                foreach (MenuPageContainerMenuItem _item in l.ItemsSource)
                {
                    _item.IsSelected = false;
                }
                //Setting the right selected item
                item.IsSelected = true;
                if (item.TargetType != null)
                {
                    // Without a contract, choosing the dashboard shows the welcome page instead.
                    if (item.TargetType == typeof(App_ElleVel.Views.Dashboard.Dashboard) && (!App.HasContract))
                    {
                        Detail = new BlueNavigationPage(Activator.CreateInstance(typeof(Wellcome)) as Page);
                    }
                    else
                    {
                        // The target type needs a public parameterless constructor; a type that is
                        // not a Page yields a null page.
                        Detail = new BlueNavigationPage(Activator.CreateInstance(item.TargetType) as Page);
                    }
                }
                else
                {
                    // An item with no target type must carry an Action, or this throws.
                    item.Action.Invoke();
                }
                IsPresented = false;
            }
        }

        private async Task LogUserout()
        {
            bool confirmed = await DisplayAlert("Attenzione", "Vuoi effettuare il logout dall'applicazione?", "Conferma", "Annulla");
            if (confirmed)
            {
                await App.ResetUserStatus();
                return;
            }
        }

        public void CreateMenuItems()
        {
            Master = new MenuPageContainerMaster();
            (Master as MenuPageContainerMaster).ListView.ItemTapped += OnItemSelected;
            (Master as MenuPageContainerMaster).Logout.Clicked += async (s, e) =>
            {
                await LogUserout();
                // The menu reopens whether or not the logout was confirmed.
                IsPresented = true;
            };
        }
    }
}
