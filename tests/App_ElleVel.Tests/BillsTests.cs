/*
 * Covers the bills list, a bill's PDF and its contract, and paying a contract's unpaid bills
 * through the payment page. PayContractBills is the shared path to that page. It reads the
 * expected total straight from the server with the app's own client, because the amounts depend on
 * the month of the run. The authorised case approves the order through a stub endpoint over
 * AppFixture.Web before tapping Paga, while the refused case taps without approving it.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using FormsHost;
using JalbeTra;
using SelleNo.Dto;
using Xunit;

namespace App_ElleVel.Tests
{
    public class BillsTests
    {
        [Fact]
        public void AllBillsNewestFirstDownloadABillsPdfAndOpenItsContract()
        {
            var screen = AppFixture.Start("mario.rossi", "Mario2024!");
            screen.Execute("answer Chiudi");
            var shown = screen.Execute("tap Le Tue Bollette");
            // The list must show 51001 before 52001 and 52001 before 51006, judged by where each
            // number first appears in the text.
            Assert.True(shown.IndexOf("51001") < shown.IndexOf("52001") && shown.IndexOf("52001") < shown.IndexOf("51006"));
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", screen.Execute("pull list"));
            screen.Execute("answer OK");
            AppFixture.Online();

            screen.Execute("tap 53001");
            shown = screen.Execute("answer Scarica PDF Bolletta");
            // Group 1 captures the local path of the opened file ending in the bill's number, and
            // the file's text must then begin with the PDF signature.
            var pdf = Regex.Match(shown, @"\[opened\] file://(\S+53001\.pdf)").Groups[1].Value;
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));

            screen.Execute("tap 51001");
            shown = screen.Execute("answer Apri dettaglio Contratto");
            Assert.Contains("(ContractDetail)", shown);
            Assert.Contains("Gas Naturale Casa", shown);
        }

        [Fact]
        public void PayingAContractsBillsIsRefusedUnlessAuthorised()
        {
            var screen = PayContractBills();
            // Without an authorisation on the order, Paga is refused, and FINE returns to the
            // contract's bills with PAGA TUTTO still offered, so nothing was marked paid.
            var shown = screen.Execute("tap Paga");
            Assert.Contains("Autorizzazione Negata", shown);
            shown = screen.Execute("tap FINE");
            Assert.Contains("(ContractBills)", shown);
            Assert.Contains("PAGA TUTTO", shown);

            // Offline, refreshing the bills or opening them again shows the connection alert and does not stay loading.
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", screen.Execute("pull list"));
            screen.Execute("answer OK");
            // Leaving and reopening the bills page while offline must show the same alert; Shows
            // waits for it because the load runs in the background.
            screen.Execute("back");
            screen.Execute("tap Visualizza Bollette");
            DashboardTests.Shows(screen, "Errore di connessione al server");
            Assert.DoesNotContain("(busy)", screen.Execute("answer OK"));
        }

        [Fact]
        public async Task PayingAContractsBillsOnceAuthorisedMarksThemPaid()
        {
            var screen = PayContractBills();
            // The order id is the word right after pay/ in the payment page's address as it
            // appears on screen.
            var order = Regex.Match(screen.Execute("show"), @"payments\.example/pay/(\w+)").Groups[1].Value;
            (await AppFixture.Web.PostAsync("https://billing-api.example/stub/authorize/" + order, null)).EnsureSuccessStatusCode();
            Assert.Contains("Il pagamento è avvenuto con successo.", screen.Execute("tap Paga"));
            // Once paid, PAGA TUTTO must disappear both on return and after reopening the bills,
            // which still list 51001.
            Assert.DoesNotContain("PAGA TUTTO", screen.Execute("tap FINE"));

            screen.Execute("back");
            var shown = screen.Execute("tap Visualizza Bollette");
            Assert.Contains("51001", shown);
            Assert.DoesNotContain("PAGA TUTTO", shown);
        }

        /// <summary>Contract 100100's bills, PAGA TUTTO on its two unpaid ones, PAGA ORA: the payment page.</summary>
        static Screen PayContractBills()
        {
            var screen = AppFixture.Start("mario.rossi", "Mario2024!");
            screen.Execute("answer Chiudi");
            screen.Execute("tap 51001");
            screen.Execute("answer Apri dettaglio Contratto");
            screen.Execute("tap Visualizza Bollette");
            // The amounts follow the month of the run: the total of the unpaid bills as the server holds them.
            var unpaid = Task.Run(() => App.ServiceManager.Client.PostAsync<GetBillsByContractResponse>(new GetBillsByContract { CodCliente = 100100, BillType = BillTypes.Gas }))
                .Result.Bills.Where(b => b.Payed != true).Sum(b => b.Amount);
            // Payed != true also counts a null flag as unpaid. The sum is printed with two
            // decimals in Italian form (123.4 becomes 123,40) and must appear on the screen PAGA
            // TUTTO opens.
            Assert.Contains(unpaid.ToString("F2", new CultureInfo("it-IT")), screen.Execute("tap PAGA TUTTO"));
            Assert.Contains("(PaymentWebView)", screen.Execute("tap PAGA ORA"));
            return screen;
        }
    }
}
