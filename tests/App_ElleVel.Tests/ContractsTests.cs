/*
 * Exercises the contracts area: the list and a contract's detail, choosing a preferred supply,
 * removing a contract, the gas self-reading form, and adding contracts by QR scan or by typed
 * codes. The offline cases must end in the connection alert with no busy marker left behind.
 * SignedIn gives each UI test the same starting point past the first prompt. ReadingWindowFlags
 * instead builds GasContractSupply and Contract objects directly, with windows set relative to
 * today, to pin down when a reading is due.
 */
using System;
using App_ElleVel.Models;
using JalbeTra;
using Xunit;

namespace App_ElleVel.Tests
{
    public class ContractsTests
    {
        /// <summary>
        /// Starts signed in and dismisses the prompt that follows sign-in by answering Chiudi.
        /// </summary>
        static FormsHost.Screen SignedIn()
        {
            var screen = AppFixture.Start("mario.rossi", "Mario2024!");
            screen.Execute("answer Chiudi");
            return screen;
        }

        [Fact]
        public void ContractsListDetailPreferredSupplyRemovalAndBills()
        {
            var s = SignedIn();
            s.Execute("tap I Tuoi Contratti");
            // + Altri lists the contract's supplies, and answering with one makes it the shown
            // address. The pulled list must carry that address too, so the choice has to reach the
            // server and not only the screen.
            s.Execute("tap Gas Naturale Casa");
            s.Execute("tap + Altri");
            Assert.Contains("Via Roma 10 - box, Milano", s.Execute("answer box"));
            s.Execute("back");
            // The list, pulled again, shows the preferred supply the server now keeps.
            Assert.Contains("Via Roma 10 - box, Milano", s.Execute("pull contracts"));

            // Removal goes through More, Rimuovi and Conferma, and the list must come back without
            // that contract.
            s.Execute("tap Luce Casa");
            s.Execute("tap More");
            s.Execute("answer Rimuovi");
            var screen = s.Execute("answer Conferma");
            Assert.Contains("(ContractsList)", screen);
            Assert.DoesNotContain("Luce Casa", screen);

            // This contract's bills must include 53001 and not 51001, so the bills page shows only
            // the tapped contract's bills.
            s.Execute("tap Teleriscaldamento Casa");
            screen = s.Execute("tap Visualizza Bollette");
            Assert.Contains("53001", screen);
            Assert.DoesNotContain("51001", screen);

            // Offline: the list's refresh, a contract's supplies and the list itself show the connection alert, and none stays loading.
            s.Execute("back");
            s.Execute("back");
            // Two backs return to the list before going offline; each of the three loads that
            // follow must show the alert and, once it is answered, leave no (busy) marker.
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", s.Execute("pull contracts"));
            s.Execute("answer OK");
            s.Execute("tap Gas Naturale Casa");
            DashboardTests.Shows(s, "Errore di connessione al server");
            Assert.DoesNotContain("(busy)", s.Execute("answer OK"));
            s.Execute("tap I Tuoi Contratti");
            DashboardTests.Shows(s, "Errore di connessione al server");
            Assert.DoesNotContain("(busy)", s.Execute("answer OK"));
        }

        [Fact]
        public void GasSelfReadingWarnsBelowTheLastValueAndSendsAGoodOne()
        {
            var s = SignedIn();
            var screen = s.Execute("tap Dashboard");
            // The main offer pops up a few seconds after the dashboard appears.
            for (var i = 0; i < 20 && !screen.Contains("(MainOffer)"); i++) screen = s.Execute("wait 0.5");
            s.Execute("tap CHIUDI");
            s.Execute("tap Autolettura");
            s.Execute("answer Continua");
            DashboardTests.Shows(s, "(AutoRead)");

            // 15000 must be refused as lower than the last reading, and Annulla keeps the form.
            // 15400 is then sent, first offline to hit the connection alert, then online for the
            // thanks alert.
            s.Execute("type entry 15000");
            Assert.Contains("inferiore all'ultima autolettura", s.Execute("enter entry"));
            s.Execute("answer Annulla");
            s.Execute("type entry 15400");
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", s.Execute("enter entry"));
            Assert.DoesNotContain("(busy)", s.Execute("answer OK"));
            AppFixture.Online();
            Assert.Contains("[alert] Grazie", s.Execute("enter entry"));
            screen = s.Execute("answer Ok");
            // Answering Ok returns to the contract's detail with no busy marker left.
            Assert.Contains("(ContractDetail)", screen);
            Assert.DoesNotContain("(busy)", screen);
            // Read now, so once loaded the dashboard no longer offers the reading, only names its window.
            screen = s.Execute("tap Dashboard");
            // Polls up to 50 times at 0.2 s until the busy marker clears, because the Autolettura
            // tile answers from the loaded data.
            for (var i = 0; i < 50 && screen.Contains("(busy)"); i++) screen = s.Execute("wait 0.2");
            Assert.Contains("Il prossimo periodo utile", s.Execute("tap Autolettura"));
        }

        [Fact]
        public void AddContractByScanAndByTypedCodes()
        {
            var s = SignedIn();
            s.Execute("tap I Tuoi Contratti");
            s.Execute("tap More");
            s.Execute("answer Aggiungi");
            s.Execute("answer Continua");
            // The unknown code must be rejected. The known one, tried first offline, must alert
            // and clear busy, then succeed online and add the contract whose address FINE shows.
            Assert.Contains("QR code non riconosciuto", s.Execute("scan QR999999XXX"));
            s.Execute("answer Ok");
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", s.Execute("scan QR300100GAS"));
            Assert.DoesNotContain("(busy)", s.Execute("answer OK"));
            AppFixture.Online();
            Assert.Contains("Congratulazioni", s.Execute("scan QR300100GAS"));
            Assert.Contains("Lungomare 8, Rimini", s.Execute("tap FINE"));

            s.Execute("tap More");
            s.Execute("answer Aggiungi");
            // Digita switches to typing the codes by hand: the QR code, then a client code. A
            // client code with letters among its digits must be refused before 300200 succeeds.
            s.Execute("answer Digita");
            s.Execute("type qrcode QR300200ENE");
            s.Execute("enter qrcode");
            s.Execute("type codCliente 3002OO");
            Assert.Contains("Compilare i campi necessari", s.Execute("enter codCliente"));
            s.Execute("answer Ok");
            s.Execute("type codCliente 300200");
            Assert.Contains("Congratulazioni", s.Execute("enter codCliente"));
            // Back on the scanner, the typed codes are not sent again: it asks for a new one.
            var screen = s.Execute("back");
            Assert.Contains("Riconoscimento bolletta", screen);
            Assert.DoesNotContain("già associato", screen);
            s.Execute("answer Continua");
            // The list must then hold both added contracts.
            screen = s.Execute("tap I Tuoi Contratti");
            Assert.Contains("Corso Italia 5, Torino", screen);
            Assert.Contains("Lungomare 8, Rimini", screen);
        }

        [Fact]
        public void ReadingWindowFlags()
        {
            var today = DateTime.Today;
            // Builds a gas supply whose reading window runs from today plus from to today plus to
            // days, with an optional last reading date; Gas(-5, 5, null), for instance, opened
            // five days ago and closes in five.
            GasContractSupply Gas(int from, int to, DateTime? read) =>
                new GasContractSupply { AutoReadPeriodStart = today.AddDays(from), AutoReadPeriodEnd = today.AddDays(to), AutoReadDate = read };

            // Open window: due until a reading falls in it, then a new reading overrides it.
            Assert.True(Gas(-5, 5, today.AddYears(-1)).IsTimeToAutoRead);
            // A reading dated on the window's first day already counts as falling in it.
            Assert.False(Gas(-5, 5, null).OverrideAutoRead);
            Assert.True(Gas(-5, 5, today.AddDays(-5)).OverrideAutoRead);
            Assert.False(Gas(-5, 5, DateTime.Now).IsTimeToAutoRead);
            // Its first and last days count; a future, past or endless window is closed.
            Assert.True(Gas(0, 0, null).IsTimeToAutoRead);
            // A window starting tomorrow or one that ended yesterday is closed, and with no end
            // date the flag stays false even when the window starts today.
            Assert.False(Gas(1, 9, null).IsTimeToAutoRead);
            Assert.False(Gas(-9, -1, null).IsTimeToAutoRead);
            Assert.False(new GasContractSupply { AutoReadPeriodStart = today }.IsTimeToAutoRead);

            // The Contract flag follows the same window but holds only for gas: the same one-day
            // window is false for electricity, false with no end date, and false once a reading is
            // dated now.
            Assert.True(new Contract { BillType = BillTypes.Gas, AutoReadPeriodStart = today, AutoReadPeriodEnd = today }.IsTimeToAutoread);
            Assert.False(new Contract { BillType = BillTypes.Energy, AutoReadPeriodStart = today, AutoReadPeriodEnd = today }.IsTimeToAutoread);
            Assert.False(new Contract { BillType = BillTypes.Gas, AutoReadPeriodStart = today }.IsTimeToAutoread);
            Assert.False(new Contract { BillType = BillTypes.Gas, AutoReadPeriodStart = today, AutoReadPeriodEnd = today, AutoReadDate = DateTime.Now }.IsTimeToAutoread);
        }
    }
}
