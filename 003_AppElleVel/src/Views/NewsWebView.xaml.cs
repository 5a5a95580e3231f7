/*
 * Shows a news site in a WebView that is built in code and added to a container declared in XAML,
 * with a loading overlay shown while pages load. The Navigating handler shows the overlay and the
 * Navigated handler hides it. OnAppearing and the button handler find that WebView again by its
 * exact type among the container's children.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace App_ElleVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsWebView : ContentPage
    {
        public NewsWebView()
        {
            string url = Uri.EscapeUriString("https://utility-portal.example/news/");

            NavigationPage.SetBackButtonTitle(this, "");

            // The XAML-named elements (webViewContainer, syncBackground, syncIndicator) exist only
            // after this call, so the handlers and the Children.Add below depend on it running
            // first.
            InitializeComponent();

            WebView newsView = new WebView
            {
                Source = url
            };

            newsView.Navigated += (sender, args) =>
            {
                syncBackground.IsVisible = false;
                syncIndicator.IsVisible = false;
            };

            newsView.Navigating += (sender, args) =>
            {
                // The check is case-insensitive and matches "pdf" anywhere in the URL, not only
                // the extension. On Android the link opens outside the app instead, and the
                // overlay is not shown for a navigation that does not happen.
                if (args.Url.ToLower().Contains("pdf"))
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        Device.OpenUri(new Uri(args.Url));
                        args.Cancel = true;
                        return;
                    }
                }

                syncBackground.IsVisible = true;
                syncIndicator.IsVisible = true;
            };

            webViewContainer.Children.Add(newsView);
        }

        protected override void OnAppearing()
        {
            // The exact type comparison skips WebView subclasses. If no child matches,
            // FirstOrDefault returns null and the next line throws.
            View newsView = webViewContainer.Children.Where(c => c.GetType() == typeof(WebView)).FirstOrDefault();

            newsView.VerticalOptions = LayoutOptions.FillAndExpand;
            newsView.HorizontalOptions = LayoutOptions.FillAndExpand;

            base.OnAppearing();
        }

        private void GoToNewsClicked(object sender, EventArgs args)
        {
            // Setting Source on the same WebView the constructor added loads the mobile news page
            // in place.
            string url = Uri.EscapeUriString("http://utility-portal.example/index.php/news-mobile/");

            ((webViewContainer.Children.Where(c => c.GetType() == typeof(WebView)).FirstOrDefault()) as WebView).Source = url;
        }
    }
}
