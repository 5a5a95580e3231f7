using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Supports
{
    /// <summary>
    /// The "Mondo DALLERIX" page, pushed modally in its own navigation page; Chiudi closes it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DallerixApps : ContentPage
    {
        public DallerixApps()
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem("Chiudi", "NavClose_White.png", () =>
                {
                    Navigation.PopModalAsync();
                }, ToolbarItemOrder.Default, 0));
        }
    }
}
