using System;
using System.Linq;
using Plugin.ShareFile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Bills
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillPdfWebView : ContentPage
    {
        private WebView _webView;
        private string _pdf;

        public BillPdfWebView(string pdfPath)
        {
            _pdf = pdfPath;
            NavigationPage.SetBackButtonTitle(this, "");
            InitializeComponent();
            _webView = new WebView();
            webViewContainer.Children.Add(_webView);
        }

        protected override void OnAppearing()
        {
            // Only the WebView added in the constructor is in the container, so this lookup always
            // finds it and never returns null.
            var webview = webViewContainer.Children.Where(c => c.GetType() == typeof(WebView)).FirstOrDefault();
            webview.VerticalOptions = LayoutOptions.FillAndExpand;
            webview.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The string is implicitly converted to a URL source, so the path is escaped for the
            // web view; the share below keeps the plain path.
            _webView.Source = Uri.EscapeUriString(_pdf);

            base.OnAppearing();
        }


        void ExportPdfClicked(object sender, EventArgs args)
        {
            // Shares the same local path the page displays.
            CrossShareFile.Current.ShareLocalFile(_pdf, "Esporta");
        }
    }
}
