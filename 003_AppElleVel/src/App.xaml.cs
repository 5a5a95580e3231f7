/*
 * Sets up the app: it forces Italian culture, shows a waiting splash, starts App Center analytics
 * and crash reporting, and creates the shared WebServiceManager. Static properties hold app-wide
 * flags and device sizes that other code reads and writes, and constants hold timeouts, the sync
 * database name and production and test addresses. ResetUserStatus logs out, swaps in a new
 * manager, shows a walkthrough page and clears the stored properties.
 */
using App_ElleVel.Services;
using System;
using System.Globalization;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ZXing.Net.Mobile.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Models;

namespace App_ElleVel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public static bool AlertWiewd { get; set; }

        public static bool IsUserLoggedIn { get; set; }
        public static bool HasContract { get; set; }
        public static bool UpdateContracts { get; set; }
        public static bool UpdateDasboard { get; set; }
        public static bool UpdateBills { get; set; }
        public static float DeviceDensity { get; set; }
        public static Thickness InsetSafeArea { get; set; }

        public static bool MainOfferShown { get; set; }

        public static int DeviceWidth { get; set; }
        public static int DeviceHeight { get; set; }

        public const string APPSYNCDBNAME = "DallerixSyncDb";

        /// <summary>
        /// Timeouts are whole seconds.
        /// </summary>
        public const int SYNC_OPERATIONS_TIMEOUTSECONDS = 15;
        public const int API_OPERATIONS_TIMEOUTSECONDS = 35;
        public const int LOGIN_TIMEOUTSECONDS = 60;
        public const string APPNAME = "ElleVel";
        public const string OFFERSURL = "https://www.energy-offers.example/index.php/wp-json/wp/v2/posts?categories=58&per_page=50&orderby=modified&order=desc";
        public const string MAINOFFERSURL = "https://www.energy-offers.example/index.php/wp-json/wp/v2/posts?categories=57";
        public const int OFFERSWIDTH = 750;
        public const int OFFERSHEIGHT = 470;
        
        public const string APPSERVICEURL = @"https://webservices.example/";
        public const string SPORTELLONLINE = @"https://portal.example/technicalrequests/modificaanagrafica";
        public const string PAYMENTCOMPLETEURL = @"https://webservices.example/paymentcomplete";
        public const string PAYMENTERRORURL = @"https://webservices.example/PaymentError";

        /// <summary>
        /// Test-environment counterparts of the four addresses above.
        /// </summary>
        public const string APPSERVICEURL_TEST = @"https://webservices-test.example/";
        public const string SPORTELLONLINE_TEST = @"https://portal-test.example/TechnicalRequests/ModificaAnagrafica";
        public const string PAYMENTCOMPLETEURL_TEST = @"https://webservices-test.example/PaymentComplete";
        public const string PAYMENTERRORURL_TEST = @"https://webservices-test.example/PaymentError";

        public static  WebServiceManager ServiceManager;      

        public App()
        {
            // Both UI and formatting cultures are set to it-IT, so threads without their own
            // culture use Italian formatting whatever the device locale is.
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("it-IT");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("it-IT");

            // The splash is the first page shown, and nothing in this constructor replaces it.
            MainPage = new Views.WaitingSplash();

            // Starts App Center with a key per platform and enables both its Analytics and Crashes
            // modules.
            AppCenter.Start("ios=<ios-app-secret>;" +
                             "android=<android-app-secret>",
                              typeof(Analytics), typeof(Crashes));

            AppCenter.LogLevel = LogLevel.Verbose;
            // Static and shared by every caller; ResetUserStatus replaces this instance.
            ServiceManager = new WebServiceManager();

            InitializeComponent();
        }

        public static async Task ResetUserStatus()
        {
            try
            {
                // Logout runs on the old manager and is awaited before the manager is replaced. If
                // it throws, none of the later steps run, so the manager, page, flag and
                // properties keep their values.
                await App.ServiceManager.Logout();
                App.ServiceManager = new WebServiceManager();
                Current.MainPage = new ContentPage
                {
                    Content = new Views.WalkThroughCarousel.Pages.Page4()
                };

                App.MainOfferShown = false;
                // Removes every key from the application's Properties dictionary.
                App.Current.Properties.Clear();
            }
            catch (Exception)
            {
                // Rethrows the same exception to the caller with its stack trace kept.
                throw;
            }
        }
    }
}
