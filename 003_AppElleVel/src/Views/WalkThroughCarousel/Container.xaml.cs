/*
 * Shows a full-screen walkthrough carousel fed by a view model's Dots, and picks each item's page
 * template from its integer value. The page hides the navigation bar, starts at the view model's
 * Position and, on iOS, moves content below the top safe-area inset.
 */
using App_ElleVel.ViewModels;
using App_ElleVel.Views.WalkThroughCarousel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.WalkThroughCarousel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Container : ContentPage
    {
        WalkthroughViewModel _viewModel = new WalkthroughViewModel();
        public Container()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetBackButtonTitle(this, "");
  
            InitializeComponent();
            // MyCarousel exists only after InitializeComponent, so binding must follow it.
            MyCarousel.ItemsSource = _viewModel.Dots;
            MyCarousel.Position = _viewModel.Position;

            if (Device.RuntimePlatform == "iOS")
            {
                var iosInset = App.InsetSafeArea;
                // Only the top margin changes; left, right and bottom keep their XAML values.
                Content.Margin = new Thickness(Content.Margin.Left, App.InsetSafeArea.Top,
                                           Content.Margin.Right, Content.Margin.Bottom);
            }
        }

        private void MyCarousel_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

    }

    public class CarouselTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate Page1;
        private readonly DataTemplate Page2;
        private readonly DataTemplate Page3;
        private readonly DataTemplate Page4;


        public CarouselTemplateSelector()
        {
            // Each template is built once here and reused for every item.
            Page1 = new DataTemplate(typeof(Page1));
            Page2 = new DataTemplate(typeof(Page2));
            Page3 = new DataTemplate(typeof(Page3));
            Page4 = new DataTemplate(typeof(Page4));

        }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items must be boxed ints, or the cast throws InvalidCastException; 2 gives Page2,
            // while 0, 4 or -1 fall to Page4.
            int i = (int)item;

            // Item i shows page i; the view model's dots decide which pages there are.
            switch (i)
            {
                case 1: return Page1;
                case 2: return Page2;
                case 3: return Page3;
                default: return Page4;
            }


        }
    }
}
