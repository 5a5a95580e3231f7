// Device stand-in: the phone's web view (what the Android WebView renderer does). Setting a visible
// WebView's Source raises Navigating (honouring Cancel), fetches the page over HTTP(S) following
// redirects by hand (Navigating for each target), then raises Navigated with the outcome. The page
// is kept as text and links for the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace FormsHost
{
    static class Web
    {
        internal sealed class State
        {
            public int Load;
            public string Url;
            public string Status = "loading";
            public string Text = "";
            public List<(string Text, string Href)> Links = new List<(string, string)>();
        }

        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
        static readonly ConditionalWeakTable<WebView, State> States = new ConditionalWeakTable<WebView, State>();

        internal static State Of(WebView view) => States.TryGetValue(view, out var state) ? state : null;

        /// <summary>The first time a web view is on a visible page: follows its Source and loads it.</summary>
        internal static void AttachAll(Element element)
        {
            if (element is WebView view && Of(view) == null)
            {
                States.Add(view, new State());
                view.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName) LoadSource(view);
                };
                LoadSource(view);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (!(child is Page)) AttachAll(child);
            }
        }

        static void LoadSource(WebView view)
        {
            if (view.Source is UrlWebViewSource url) Navigate(view, url.Url);
        }

        static bool Cancelled(WebView view, string url)
        {
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, url);
            view.SendNavigating(args);
            return args.Cancel;
        }

        /// <summary>Loads url as the view's page: the link taps of the screen come here too.</summary>
        internal static async void Navigate(WebView view, string url)
        {
            var state = Of(view);
            int load = ++state.Load;
            if (string.IsNullOrEmpty(url) || Cancelled(view, url)) return;
            WebNavigationResult result;
            try
            {
                if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    // A local file, as the bill PDFs are: shown by its size.
                    var path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    result = File.Exists(path) ? WebNavigationResult.Success : WebNavigationResult.Failure;
                    Show(state, url, result == WebNavigationResult.Success ? "ok" : "not found",
                        result == WebNavigationResult.Success ? $"(file of {new FileInfo(path).Length} bytes)" : "");
                }
                else
                {
                    var uri = new Uri(url);
                    while (true)
                    {
                        using (var response = await Http.GetAsync(uri))
                        {
                            if (load != state.Load) return;
                            if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
                            {
                                uri = new Uri(uri, response.Headers.Location);
                                url = uri.ToString();
                                if (Cancelled(view, url)) return;
                                continue;
                            }
                            var html = await response.Content.ReadAsStringAsync();
                            if (load != state.Load) return;
                            Show(state, url, $"{(int)response.StatusCode}", html);
                            result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
                            break;
                        }
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException || e is UriFormatException)
            {
                if (load != state.Load) return;
                Show(state, url, e.Message, "");
                result = e is System.Threading.Tasks.TaskCanceledException ? WebNavigationResult.Timeout : WebNavigationResult.Failure;
            }
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, url, result));
        }

        static void Show(State state, string url, string status, string html)
        {
            state.Url = url;
            state.Status = status;
            // The page is kept only as plain text and a list of links: scripts and styles are cut
            // out without being run, and nothing is laid out. Android's WebView, by contrast,
            // renders the page it loads.
            html = Regex.Replace(html ?? "", @"<(script|style)\b.*?</\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            state.Links = Regex.Matches(html, @"<a\b[^>]*href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                .Select(m => (Plain(m.Groups[2].Value), WebUtility.HtmlDecode(m.Groups[1].Value)))
                .ToList();
            state.Text = Plain(html);
        }

        static string Plain(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " ")), @"\s+", " ").Trim();
    }
}
