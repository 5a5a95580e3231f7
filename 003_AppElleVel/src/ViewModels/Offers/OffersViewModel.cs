/*
 * Downloads offer posts as JSON, turns each post body into an Offer with its downloaded image, and
 * publishes the result through Offers. The constructor starts a load at once. With onlyMain it
 * reads URL_JSON_OFFER and may open the MainOffer modal for the first offer, while RefreshOffers
 * always reloads from URL_JSON_POPUP_OFFER. Whether the modal opens depends on a value stored in
 * Application.Current.Properties under that offer's Id.
 */
using App_ElleVel.Helpers;
using App_ElleVel.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;

namespace App_ElleVel.ViewModels.Offers
{
    public class OffersViewModel : BaseViewModel
    {
        private Page _currentPage;
        private HttpClient _httpClient;

        private HttpClient CreateHttpClient()
        {
            return new HttpClient(new HttpClientHandler());
        }

        private const string URL_JSON_OFFER = "https://offers.example/index.php/wp-json/wp/v2/posts?categories=57";
        private const string URL_JSON_POPUP_OFFER = "https://offers.example/index.php/wp-json/wp/v2/posts?categories=58&per_page=50&orderby=modified&order=desc";

        public OffersViewModel(bool onlyMain, Page page = null)
        {
            _httpClient = CreateHttpClient();
            _currentPage = page;
            // The returned task is not awaited, so the constructor returns before any offer
            // arrives and no exception from the load reaches its caller.
            LoadOffers(onlyMain);
        }

        private ObservableCollection<Offer> _offers;
        public ObservableCollection<Offer> Offers
        {
            get
            {
                return _offers;
            }
            set
            {
                if (_offers != value)
                {
                    _offers = value;
                    RaisePropertyChanged(() => Offers);
                }
            }
        }

        private double _cellHeight;
        public double CellHeight
        {
            get { return _cellHeight; }
            set
            {
                if (_cellHeight != value)
                {
                    _cellHeight = value;
                    RaisePropertyChanged(() => CellHeight);
                }
            }
        }

        private Command _refreshOffers;
        public Command RefreshOffers
        {
            get
            {
                // IsBusy stops a second refresh from starting while one runs, and ChangeCanExecute
                // lets bound controls follow that state.
                return _refreshOffers ?? (_refreshOffers = new Command(async (sender) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    RefreshOffers.ChangeCanExecute();

                    // Full-list mode here means the modal never opens and connection errors are
                    // shown to the user.
                    await LoadOffers(false);

                    IsBusy = false;
                    RefreshOffers.ChangeCanExecute();
                }, (object sender) =>
                {
                    return !IsBusy;
                }));
            }
        }

        private async Task LoadOffers(bool onlyMain)
        {
            try
            {
                IsLoading = true;

                var offers = new ObservableCollection<Offer>();

                var offersContent = await _httpClient.GetStringAsync(onlyMain ? URL_JSON_OFFER : URL_JSON_POPUP_OFFER);

                // Json.NET matches property names case-insensitively, so lower-case post fields
                // fill Id, Content and Rendered, and other post fields are ignored.
                var deserializeList = JsonConvert.DeserializeObject<List<WordpressPost>>(offersContent);

                // Posts are ordered by their numeric Id, so "99" comes before "100".
                foreach (var item in deserializeList.OrderBy(wp => long.Parse(wp.Id)))
                {
                    // Decoding HTML entities, stripping paragraph tags and straightening
                    // typographic quotes turns the rendered body into text meant to parse as an
                    // Offer. If it is still not valid JSON, the deserializer throws and the
                    // exception is rethrown below.
                    var unescapedStringValue = HttpUtility.HtmlDecode(item.Content.Rendered);
                    var newOffer = JsonConvert.DeserializeObject<Offer>(unescapedStringValue.Replace("<p>", "").Replace("</p>", "").Replace("“", "\"").Replace("”", "\""));
                    // The post Id replaces any Id in the body and later serves as the Properties
                    // key.
                    newOffer.Id = item.Id;

                    // Images are fetched one by one, so a single failed download ends the load
                    // before Offers is assigned.
                    var img = await _httpClient.GetByteArrayAsync(newOffer.Offer_Link_Image);
                    // A new MemoryStream over the same bytes is made on each call, so the image
                    // can be read more than once.
                    newOffer.Offer_Image = ImageSource.FromStream(() => new MemoryStream(img));

                    offers.Add(newOffer);

                }

                // Offers is replaced in one assignment after the loop, giving views a single
                // change notification with the complete list.
                this.Offers = offers;

                if (onlyMain && this.Offers.Any() && _currentPage != null)
                {
                    // The modal opens when the first offer's Id has no stored entry or its entry
                    // is false. A stored true, or a value that is not a bool, leaves the page as
                    // it is.
                    if (Application.Current.Properties.ContainsKey(offers.First().Id))
                    {
                        var lastStatus = Application.Current.Properties[offers.First().Id] as bool?;
                        if (lastStatus.HasValue && !lastStatus.Value)
                        {
                            _currentPage.Navigation.PushModalAsync(new Views.Offers.MainOffer(this));
                            return;
                        }
                    }
                    else
                    {
                        _currentPage.Navigation.PushModalAsync(new Views.Offers.MainOffer(this));
                        return;
                    }

                }
            }
            catch (Exception e) when (e is WebException || e is HttpRequestException || e is TaskCanceledException)
            {
                // Errors are shown to the user only in the full list mode; loading in main-offer
                // mode fails silently. HttpClient reports a failed connection as
                // HttpRequestException and its timeout as TaskCanceledException.
                if (!onlyMain)
                {
                    // Only timeouts get the fixed retry message; other network errors show the
                    // exception's own text.
                    if ((e as WebException)?.Status == WebExceptionStatus.Timeout || e is TaskCanceledException)
                    {
                        await App.Current.MainPage.DisplayAlert("Attenzione", "Errore di connessione al server, riprovare.", "OK");
                    }
                    else await App.Current.MainPage.DisplayAlert("Attenzione", e.Message, "Ok");
                }
            }
            catch (Exception)
            {
                // Other failures, such as a non-numeric post Id, propagate after the finally block
                // resets IsLoading.
                throw;
            }
            finally
            {
                IsLoading = false;
            }


        }
    }

    public class Offer
    {
        public string Offer_Link { get; set; }
        public string Offer_Link_Image { get; set; }
        public string Offer_Content { get; set; }
        public string Offer_Button_Text { get; set; }
        public string Id { get; set; }
        public ImageSource Offer_Image { get; set; }
    }

    public class WordpressPost
    {
        public string Id { get; set; }
        public WordpressPostContent Content { get; set; }
    }

    public class WordpressPostContent
    {
        public string Rendered { get; set; }
    }
}
