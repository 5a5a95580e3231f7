using System;
using System.Collections.ObjectModel;
using App_ElleVel.Helpers;
using App_ElleVel.Views.DallerixID;
using App_ElleVel.Views.Bills;
using App_ElleVel.Views.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPageContainerMaster : ContentPage
    {
	    /// <summary>
	    /// Exposes the XAML-named list and logout button to code outside the page; the list's items
	    /// come from the BindingContext set in the constructor.
	    /// </summary>
	    public ListView ListView => listView;
	    public Button Logout => logout;

	    public MenuPageContainerMaster()
        {
            InitializeComponent();

            // The version number comes from the platform-specific IAppVersionHelper implementation
            // resolved through DependencyService.
            version.Text = $"Ver. {DependencyService.Get<IAppVersionHelper>().GetVersionNumber()}";
            // Uses the display name unless it is null, empty or whitespace, then falls back to the
            // auth name; a logged-out user gets an empty label.
            nameSurname.Text = App.IsUserLoggedIn ? (!string.IsNullOrWhiteSpace(App.ServiceManager.Session.DisplayName) ?  App.ServiceManager.Session.DisplayName : App.ServiceManager.Session.UserAuthName) : null;

            // Each item carries either a TargetType to navigate to or an Action to run; Contattaci
            // uses Action to show the contact sheet in place of a page.
            ObservableCollection<MenuPageContainerMenuItem> menuItems = new ObservableCollection<MenuPageContainerMenuItem>();
            menuItems.Add(new MenuPageContainerMenuItem { Title = "Dashboard", BackgroundColor = "#0b80b0", TextColor = "#fff", TargetType = typeof(App_ElleVel.Views.Dashboard.Dashboard), SeparatorIsVisible = true });
            menuItems.Add(new MenuPageContainerMenuItem { Title = "Modifica Account", BackgroundColor = "#109ed9", TextColor = "#fff", TargetType = typeof(ModifyDallerixID), SeparatorIsVisible = false });
            menuItems.Add(new MenuPageContainerMenuItem { Title = "I Tuoi Contratti", BackgroundColor = "#0b80b0", TextColor = "#fff", TargetType = typeof(ContractsList), SeparatorIsVisible = true });
            menuItems.Add(new MenuPageContainerMenuItem { Title = "Le Tue Bollette", BackgroundColor = "#0b80b0", TextColor = "#fff", TargetType = typeof(AllBills), SeparatorIsVisible = true });
            menuItems.Add(new MenuPageContainerMenuItem { Title = "Contattaci", BackgroundColor = "#0b80b0", TextColor = "#fff", Action = () => { Contact(); }, SeparatorIsVisible = true });

            // Setting the collection itself as BindingContext makes it the source for the XAML
            // bindings.
            BindingContext = menuItems;
		}

	    /// <summary>
	    /// As async void, callers cannot await it, so exceptions from the sheet or OpenUri are not
	    /// returned to them.
	    /// </summary>
	    public async void Contact()
	    {
		    string option;

		    // Android options carry a leading "- " for display only; the switch strips it.
		    if (Device.RuntimePlatform == Device.Android)
		    {
			    option = await DisplayActionSheet("Contatti", "Annulla", null, "- Invia una email", "- Chiamaci");
		    }
		    else
		    {
			    option = await DisplayActionSheet("Contatti", "Annulla", null, "Invia una email", "Chiamaci");
		    }

		    // Removing hyphens then trimming maps "- Chiamaci" to "Chiamaci"; Annulla or a null
		    // result matches no case and does nothing.
		    switch (option?.Replace("-", "").Trim())
		    {
			    case "Invia una email":
				    Device.OpenUri(new Uri("mailto:clienti@utility.example"));
				    break;
			    case "Chiamaci":
				    Device.OpenUri(new Uri("tel:800000000"));
				    break;
		    }
		}
    }
}
