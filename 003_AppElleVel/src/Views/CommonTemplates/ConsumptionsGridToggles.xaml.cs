/*
 * Builds a Xamarin.Forms view from compiled XAML, then on Android only sets the corner radius of
 * toggleFrame from the version returned by the IAppVersionHelper service; other platforms keep the
 * XAML value.
 */
using App_ElleVel.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.CommonTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumptionsGridToggles : ContentView
    {  
        public ConsumptionsGridToggles()
        {
            // Must run first, since it creates toggleFrame, which the code below reads.
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android)
            {
                var appVersionHelper = DependencyService.Get<IAppVersionHelper>();
                var androidVersion = appVersionHelper.GetAndroidVersion();
                // Versions below 21 get square corners (0), so 20 gives 0 and 21 gives 10.
                if (androidVersion < 21)
                {
                    toggleFrame.CornerRadius = 0;
                }
                else
                {
                    toggleFrame.CornerRadius = 10;
                }
            }
        }
    }
}
