/*
 * End-to-end checks of the dashboard and its tiles, comparing the screen against figures fetched
 * straight from the server. Used queries one supply's monthly consumption with the app's signed-in
 * client and picks the entry for the given month with Single, so exactly one must match; every
 * expected number therefore follows the test data and the month of the run. Month is the first day
 * of the previous month: a run in any March gives the first of February, one in January the first
 * of December of the year before. Shows polls the screen until a text appears and is reused by
 * other test classes. Shown reads the current page's view model for values that are not rendered
 * as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using App_ElleVel.ViewModels.Consumptions;
using App_ElleVel.ViewModels.Dashboard;
using FormsHost;
using JalbeTra;
using SelleNo.Dto;
using Xamarin.Forms;
using Xunit;

namespace App_ElleVel.Tests
{
    /// <summary>The welcome page, the dashboard and what its tiles open: consumptions, offers, news.</summary>
    public class DashboardTests
    {
        /// <summary>
        /// Italian culture, so month names, thousands dots and decimal commas match the labels.
        /// </summary>
        static readonly CultureInfo It = new CultureInfo("it-IT");
        // The dashboard and the detail open on last month; mario.rossi's supplies: gas 1001 and 1002, electricity 1003, heating 1004.
        static readonly DateTime Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

        /// <summary>Signed in as mario.rossi, past the bills page's notice, on the dashboard from the menu.</summary>
        static Screen OpenDashboard()
        {
            var phone = AppFixture.Start("mario.rossi", "Mario2024!");
            // Chiudi is answered only when the screen lists that prompt.
            if (phone.Execute("show").Contains("answers: Scopri / Chiudi")) phone.Execute("answer Chiudi");
            // The main offer pops up once a session (the welcome test's); counted as shown, it cannot land mid-test.
            App.MainOfferShown = true;
            phone.Execute("tap Dashboard");
            return phone;
        }

        /// <summary>One supply's month straight from the server, with the app's signed-in client.</summary>
        static Consumption Used(int codServizio, DateTime month) =>
            Task.Run(() => App.ServiceManager.Client.PostAsync<GetMonthlyConsumptionResponse>(new GetMonthlyConsumption { CodServizio = codServizio, Period = Month, FetchWithNoData = true }))
                .Result.Consumptions.Single(c => c.Key.Year == month.Year && c.Key.Month == month.Month).Value;

        /// <summary>The screen once it shows the text (loads run in the background); fails if it does not within 10 s.</summary>
        internal static string Shows(Screen phone, string text)
        {
            // Returns the last screen read so callers can assert more on it; the assert after the
            // loop is what fails on timeout.
            var screen = phone.Execute("show");
            for (int i = 0; i < 50 && !screen.Contains(text); i++) screen = phone.Execute("wait 0.2");
            Assert.Contains(text, screen);
            return screen;
        }

        /// <summary>
        /// Walks MainPage as a MasterDetailPage to its Detail NavigationPage and then to the
        /// current page's BindingContext, run through Phone.Invoke; any other page layout fails a
        /// cast.
        /// </summary>
        static T Shown<T>() => Phone.Invoke(() => (T)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext);

        [Fact]
        public void WelcomePageAndMainOfferNotShownAgainAfterARestart()
        {
            var phone = AppFixture.Start("anna.bianchi", "Anna2024!");
            // This account has no contract, so the welcome page carries the offer. Turning on
            // notShowAnymore before CHIUDI must keep the offer away after a restart, checked after
            // waiting 3.
            var screen = Shows(phone, "(MainOffer)");
            Assert.Contains("Luce Verde", screen);
            phone.Execute("toggle notShowAnymore");
            screen = phone.Execute("tap CHIUDI");
            Assert.Contains("(Wellcome)", screen);
            Assert.Contains("label userDisplayName: Anna Bianchi", screen);
            Assert.Contains("(Wellcome)", phone.Execute("tap Dashboard")); // no contract, no dashboard

            screen = AppFixture.Restart().Execute("wait 3");
            Assert.Contains("(Wellcome)", screen);
            Assert.DoesNotContain("(MainOffer)", screen);
        }

        [Fact]
        public void DashboardShowsLastMonthAgainstTheSameMonthAYearEarlierWithTheRing()
        {
            var phone = OpenDashboard();
            // Gas is the sum of the two gas supplies, and both the total and last year's figure
            // add all four supplies' amounts.
            var gas = Used(1001, Month).TotalAmount + Used(1002, Month).TotalAmount;
            var ene = Used(1003, Month).TotalAmount;
            var tele = Used(1004, Month).TotalAmount;
            var total = gas + ene + tele;
            var lastYear = new[] { 1001, 1002, 1003, 1004 }.Sum(c => Used(c, Month.AddMonths(-12)).TotalAmount);
            // Change against the same month a year earlier, in percent: 110 now against 100 then
            // gives 10, shown as +10,0%; a negative rate carries its own minus.
            var rate = (total - lastYear) / lastYear * 100;

            // The amount is split into labels: 1234.56 gives 1.234 for the truncated integer part
            // and ,56 for the cents.
            var shown = $"label: {Month.ToString("MMMM yy", It).ToUpper(It)}\n  label: €\n  label: {Math.Truncate(total).ToString("#,0", It)}\n  label: ,{total % 1 * 100:00}\n";
            var screen = Shows(phone, shown);
            Assert.Contains($"label: {(rate > 0 ? "+" : "")}{rate.ToString("F1", It)}%", screen);
            Assert.Contains($"label: Gas\n  label: {gas.ToString("F2", It)}\n  label: Luce\n  label: {ene.ToString("F2", It)}\n  label: Tele.\n  label: {tele.ToString("F2", It)}\n", screen);
            // The ring: an arc per service in proportion to its share, each followed by a 5 degree gap.
            phone.Execute("wait 2"); // the ring sweeps its arcs open in a second
            var sweeps = Shown<DashboardViewModel>().Segments.Select(s => s.SweepAngle).ToList();
            // Each amount gets a share of 345 degrees and each zero placeholder a 5-degree gap, so
            // the three gaps close the circle. Gas 60, electricity 30 and heating 10 give 207, 5,
            // 103.5, 5, 34.5, 5, summing to 360, compared to 2 decimal places.
            var expected = new[] { gas, 0, ene, 0, tele, 0 }.Select(a => a == 0 ? 5 : (double)(345 * a / total)).ToList();
            Assert.Equal(expected.Count, sweeps.Count);
            for (int i = 0; i < sweeps.Count; i++) Assert.Equal(expected[i], sweeps[i], 2);

            // Offline, the dashboard shows the connection alert and does not stay loading.
            AppFixture.Offline();
            phone.Execute("tap Dashboard");
            Shows(phone, "Errore di connessione al server");
            Assert.DoesNotContain("(busy)", phone.Execute("answer OK"));
        }

        [Fact]
        public void DashboardChartStepsItsThirteenMonthsWithTheArrows()
        {
            var phone = OpenDashboard();
            // The swipe shows the chart, whose first month label is a year before Month.
            phone.Execute("swipe left");
            // The chart's months come with its data, which loads in the background.
            var screen = Shows(phone, $"label: {Month.AddMonths(-12).ToString("MMM yy", It).ToUpper(It)}\n");
            Assert.Contains("label: Gas Naturale", screen);

            // The left arrow steps back one month: the header shows that month and both gas
            // supplies' total in Smc, and the chart's first label moves back with it. The right
            // arrow then returns to Month.
            phone.Execute("tap arrowsx.png");
            var previous = Month.AddMonths(-1);
            screen = Shows(phone, $"label: {previous.ToString("MMMM yyyy", It).ToUpper(It)}\n  label: {Used(1001, previous).Total + Used(1002, previous).Total} Smc");
            Assert.Contains($"label: {previous.AddMonths(-12).ToString("MMM yy", It).ToUpper(It)}\n", screen);

            phone.Execute("tap arrowdx.png");
            Shows(phone, $"label: {Month.ToString("MMMM yyyy", It).ToUpper(It)}\n  label: {Used(1001, Month).Total + Used(1002, Month).Total} Smc");
        }

        [Fact]
        public void ConsumptionDetailShowsTheTotalOrOneSupplyAndStepsMonths()
        {
            var phone = OpenDashboard();
            // Consumi first asks for a contract, and choosing 100100 shows the total of its two
            // gas supplies.
            Assert.Contains("[picker] Scegli contratto", phone.Execute("tap Consumi"));
            phone.Execute("answer 100100");
            var screen = Shows(phone, $"label: {Used(1001, Month).Total + Used(1002, Month).Total} Smc");
            Assert.Contains("== Consumi del Contratto ==  (ConsumptionDetail)", screen);
            Assert.Contains("label: Consumi Totali", screen);

            // The multiservice icon picks one supply by address, after which only that supply's
            // figure shows and the total label goes away.
            phone.Execute("tap IcoSmallChoiceMultiservizi.png");
            phone.Execute("answer - Via Roma 10, Milano");
            Assert.DoesNotContain("Consumi Totali", Shows(phone, $"label: {Used(1001, Month).Total} Smc"));

            // The left arrow steps that single supply back one month.
            phone.Execute("tap ArrowLeftdark.png");
            screen = Shows(phone, $"label: {Used(1001, Month.AddMonths(-1)).Total} Smc");
            Assert.Contains($"label: {Month.AddMonths(-1).ToString("MMMM yy", It).ToUpper(It)}\n", screen);
        }

        [Fact]
        public void LoadConsumptionsSumsTheServicesAndScalesRateAndBars()
        {
            AppFixture.Start("mario.rossi", "Mario2024!");
            // MaxHeightRequest 200 is the tallest bar's height. The view model is loaded directly
            // for the two gas supplies, and the call is waited on.
            var model = new BaseConsumptionDetailViewModel("#1", "#2", "#3", "#4", "#5", "#6", "#7", BillTypes.Gas, false) { MaxHeightRequest = 200 };
            Task.Run(() => model.LoadConsumptions(new List<int> { 1001, 1002 }, Month, 0, BillTypes.Gas)).Wait();

            // Periods must be the 13 first-of-month dates from twelve months before Month up to
            // Month, oldest first.
            var months = Enumerable.Range(0, 13).Select(i => Month.AddMonths(i - 12)).ToList();
            var sums = months.Select(m => Used(1001, m).Total + Used(1002, m).Total).ToList();
            Assert.Equal(months, model.Periods);
            Assert.True(model.ConsumptionsAvailable);
            Assert.Equal(Used(1001, Month).TotalAmount + Used(1002, Month).TotalAmount, model.CurrentMonthAmount);
            Assert.Equal($"{sums[12]} Smc", model.CurrentMonthConsumptionString);
            // The rate compares the newest month with the oldest: 120 against 100 gives (120 -
            // 100) / 1 = 20.
            Assert.Equal((sums[12] - sums[0]) / (sums[0] / 100), model.ConsumptionRate);
            // The largest month is the full height, the others in proportion; the badge sits on the last bar.
            Assert.Equal(sums.Select(s => Math.Round((double)(s / sums.Max()) * 200, 6)), model.BarsHeightRequest.Select(h => Math.Round(h, 6)));
            // The line moves up by the newest bar's height; with a largest sum of 150 and a newest
            // of 75, the bar is 100 and the translation is -100.
            Assert.Equal(-model.BarsHeightRequest[12], model.HorizontalLineTranslation);

            // The amounts' bars, the same way.
            var amounts = months.Select(m => Used(1001, m).TotalAmount + Used(1002, m).TotalAmount).ToList();
            // The string false as the parameter switches the bars to amounts, scaled the same way.
            model.ShowValuesCommand.Execute("false");
            Assert.Equal(amounts.Select(a => Math.Round((double)(a / amounts.Max()) * 200, 6)), model.BarsHeightRequest.Select(h => Math.Round(h, 6)));
        }

        [Fact]
        public void OffersListOpensTheTappedOfferAndRefreshes()
        {
            var phone = OpenDashboard();
            phone.Execute("tap Offerte");
            // Shows waits for the first row because the list loads in the background, and each
            // tapped row must open that offer's page.
            Shows(phone, "(OffersList)\nrow 1:");
            Assert.Contains("[opened] https://www.energy-offers.example/offerte/gas-casa/", phone.Execute("tap row 1"));
            var screen = phone.Execute("pull list");
            Assert.Contains("row 3:", screen);
            Assert.DoesNotContain("(busy)", screen);
            Assert.Contains("[opened] https://www.energy-offers.example/offerte/caldaia-sicura/", phone.Execute("tap row 3"));

            // With the offers site out of reach, the pull and a new list show an alert.
            AppFixture.StopServer();
            // Answering the pull's alert must leave no busy marker, and opening the page again
            // must alert too.
            Assert.Contains("[alert] Attenzione", phone.Execute("pull list"));
            Assert.DoesNotContain("(busy)", phone.Execute("answer Ok"));
            phone.Execute("back");
            phone.Execute("tap Offerte");
            Shows(phone, "[alert] Attenzione");
        }

        [Fact]
        public void NewsPageLoadsAndGoesBackToTheNews()
        {
            var phone = OpenDashboard();
            var screen = phone.Execute("tap Notizie");
            // Both the news page and the page TORNA ALLE NEWS opens must report status 200 and
            // leave no busy marker.
            Assert.Contains("web: https://utility-portal.example/news/ (200)", screen);
            Assert.Contains("Autolettura gas", screen);
            Assert.DoesNotContain("(busy)", screen);
            screen = phone.Execute("tap TORNA ALLE NEWS");
            Assert.Contains("web: http://utility-portal.example/index.php/news-mobile/ (200)", screen);
            Assert.DoesNotContain("(busy)", screen);
        }
    }
}
