/*
 * Hosts an external payment page in a WebView built in code and reacts to the URLs that page
 * navigates to. The constructor creates the WebView, wires its navigation events and adds it to
 * webViewContainer, and OnAppearing then stretches it to fill the page. A completion URL or an
 * error URL replaces this page with a modal PaymentResult carrying a success or failure message,
 * and completion also broadcasts the paid bills on "UpdateBillPaid". On Android a sync overlay is
 * shown while a page loads and hidden once navigation ends.
 */
using App_ElleVel.CustomRenderer;
using App_ElleVel.Models;
using App_ElleVel.ViewModels.Payment;
using JalbeTra;
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Payment {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebView : ContentPage {
        /// <summary>
        /// Constructor that initialize PaymentWebView, ContainerStack and Event Handler
        /// </summary>
        /// <param name="url">Url</param>
        /// <param name="billsToPay">List<Bill></param>
        public PaymentWebView(string url, List<Bill> billsToPay) {
            // The URL is escaped once, before it becomes the WebView's Source.
            url = Uri.EscapeUriString(url);
            NavigationPage.SetBackButtonTitle(this, "");
            InitializeComponent();

            WebView web = new WebView() {
                Source = url
            };

            // Only Android shows the overlay in Navigating, so only Android has to hide it here.
            web.Navigated += (sender, args) => {
                if (Device.RuntimePlatform == "Android") {
                    syncBackground.IsVisible = false;
                    syncIndicator.IsVisible = false;
                }
            };

            web.Navigating += async (sender, args) => {
                try {
                    if (Device.RuntimePlatform == "Android") {
                        syncBackground.IsVisible = true;
                        syncIndicator.IsVisible = true;
                    }

                    string message = string.Empty;

                    if (args.Url.StartsWith(App.PAYMENTCOMPLETEURL, StringComparison.Ordinal)) {
                        // Removes the page just below this one, so the later PopAsync leaves the
                        // user one page further back than where this page was opened.
                        Navigation.RemovePage(Navigation.NavigationStack.ElementAt(Navigation.NavigationStack.Count - 2));

                        message = "Il pagamento è avvenuto con successo.";
                        await Navigation.PushModalAsync(new BlueNavigationPage(new PaymentResult(true) {
                            BindingContext = new PaymentResultViewModel() {
                                Title = "Congratulazioni",
                                FinalMessage = message
                            }
                        }));

                        // Pass billsToPay to Message Center
                        MessagingCenter.Send<List<Bill>>(billsToPay, "UpdateBillPaid");

                        await Navigation.PopAsync();
                    }
                    else if (args.Url.StartsWith(App.PAYMENTERRORURL, StringComparison.Ordinal)) {
                        string errorMessage = string.Empty;

                        string[] codeResponse = args.Url.Split(new string[] { "responseCode=" }, StringSplitOptions.RemoveEmptyEntries);
                        // Only the code itself: any further query parameters follow an "&".
                        string responseCode = codeResponse.Count() > 1 ? codeResponse[1].Split('&')[0] : "100";

                        if (!string.IsNullOrEmpty(responseCode)) {
                            // Convert.ToInt32 throws on a non-numeric code, and that exception
                            // reaches the catch below.
                            errorMessage = ((SetefiResponseCode)Convert.ToInt32(responseCode)).GetEnumDescription();
                        }

                        // Code 100, which is also the default when the URL carries no code, gets
                        // an extra hint about enabling 3D Secure on the card.
                        if (Convert.ToInt32(responseCode) == 100) {
                            errorMessage += ". Assicurarsi con la propria banca che la carta inserita abbia l'opzione \"3D Secure\" attiva";
                        }

                        message = $"Si è verificato un errore durante il pagamento: {errorMessage}. Si prega di riprovare.";

                        Navigation.RemovePage(Navigation.NavigationStack.ElementAt(Navigation.NavigationStack.Count - 2));

                        await Navigation.PushModalAsync(new BlueNavigationPage(new PaymentResult(false) {
                            BindingContext = new PaymentResultViewModel() {
                                Title = "Attenzione!",
                                FinalMessage = message
                            }
                        }));

                        await Navigation.PopAsync();
                    }
                    else if (args.Url.Contains("about:blank")) {
                        if (Device.RuntimePlatform == "Android") {
                            syncBackground.IsVisible = false;
                            syncIndicator.IsVisible = false;
                        }
                    }
                }
                catch (Exception) {
                    // Rethrows unchanged, so the try block does not alter how errors leave the
                    // handler.
                    throw;
                }
            };

            webViewContainer.Children.Add(web);
        }

        /// <summary>
        /// Screen appear
        /// </summary>
        protected override void OnAppearing() {
            // Looks up the WebView the constructor added; it was created without layout options,
            // so fill-and-expand is applied here on each appearance.
            var web = webViewContainer.Children.Where(c => c.GetType() == typeof(WebView)).FirstOrDefault();
            web.VerticalOptions = LayoutOptions.FillAndExpand;
            web.HorizontalOptions = LayoutOptions.FillAndExpand;
            
            base.OnAppearing();
        }
    }
}
