/*
 * Drives the app through its text-command screen to cover sign-in, acceptance of updated terms,
 * and the side menu. Each test starts the app with AppFixture.Start, sends commands through
 * Execute and asserts on the screen text each command returns. Between AppFixture.Offline and
 * Online the tests expect the connection alert, and Restart checks what must survive a new launch.
 * The SignIn helper types both fields and taps a button, so the same steps serve both the login
 * form and the account-linking form.
 */
using FormsHost;
using Xunit;

namespace App_ElleVel.Tests
{
    public class AuthTests
    {
        /// <summary>
        /// Returns the screen text after the tap so callers can assert on the alert or page that
        /// follows; button defaults to the sign-in button, and the linking form passes ASSOCIA
        /// instead.
        /// </summary>
        static string SignIn(Screen app, string user, string password, string button = "ACCEDI")
        {
            app.Execute("type username " + user);
            app.Execute("type password " + password);
            return app.Execute("tap " + button);
        }

        [Fact]
        public void SignInShowsTheServerMessageTakesInTheOldAccountAndIsKeptForTheNextStart()
        {
            var app = AppFixture.Start();
            app.Execute("tap Accedi Qui");
            AppFixture.Offline();
            // With the fixture offline, the first attempt must end in the connection alert rather
            // than in an authentication error.
            Assert.Contains("Errore di connessione al server", SignIn(app, "giuseppe.verdi", "Verdi2024!"));
            app.Execute("answer OK");
            AppFixture.Online();
            // Back online, a wrong password must show the server's own message after the fixed
            // prefix.
            Assert.Contains("Errore autenticazione: Username o password non validi", SignIn(app, "giuseppe.verdi", "wrong"));
            app.Execute("answer Ok");
            // The correct password then raises a prompt whose option is chosen on the next line,
            // landing on the menu with the account's name.
            Assert.Contains("Utilizza credenziali", SignIn(app, "giuseppe.verdi", "Verdi2024!"));
            var screen = app.Execute("answer Utilizza credenziali");
            Assert.Contains("label nameSurname: Giuseppe Verdi", screen);
            Assert.Contains("200300", screen);

            // A fresh start signs in with the same credentials but chooses the option to link an
            // existing ID; ASSOCIA with the form still empty must be refused before a second
            // account's credentials go through that form.
            app = AppFixture.Start();
            app.Execute("tap Accedi Qui");
            SignIn(app, "giuseppe.verdi", "Verdi2024!");
            app.Execute("answer Associa DALLERIX ID esistente");
            app.Execute("answer Ok");
            Assert.Contains("Compila correttamente", app.Execute("tap ASSOCIA"));
            app.Execute("answer Ok");
            screen = SignIn(app, "anna.bianchi", "Anna2024!", "ASSOCIA");
            Assert.Contains("label nameSurname: Anna Bianchi", screen);
            Assert.Contains("200300", screen);

            // After a restart without signing in, the menu must still show the linked account, so
            // the session from the linking step has to persist across launches.
            screen = AppFixture.Restart().Execute("show");
            Assert.Contains("-- menu --", screen);
            Assert.Contains("label nameSurname: Anna Bianchi", screen);
        }

        [Fact]
        public void UpdatedTermsNeedBothSwitchesAreAcceptedEachAndAnnullaSignsOut()
        {
            // Starting with this account goes straight to the terms prompt, and Annulla there must
            // sign out back to the sign-up screen.
            var app = AppFixture.Start("laura.neri", "Laura2024!");
            Assert.Contains("Privacy e Condizioni", app.Execute("show"));
            app.Execute("answer Ok");
            Assert.Contains("CREA UN ACCOUNT", app.Execute("tap Annulla"));

            app.Execute("tap Accedi Qui");
            SignIn(app, "laura.neri", "Laura2024!");
            app.Execute("answer Ok");
            // One switch alone is not enough: Conferma must warn, and only after the second switch
            // is turned on does it reach the menu.
            app.Execute("toggle terms");
            Assert.Contains("E' necessario accettare i termini", app.Execute("tap Conferma"));
            app.Execute("answer Ok");
            app.Execute("toggle conditions");
            Assert.Contains("label nameSurname: Laura Neri", app.Execute("tap Conferma"));

            // Once the terms are accepted, a restart must neither ask again nor leave the menu.
            var screen = AppFixture.Restart().Execute("show");
            Assert.DoesNotContain("Privacy e Condizioni", screen);
            Assert.Contains("-- menu --", screen);
        }

        [Fact]
        public void MenuOpensEachPageOffersContactsAndSignsOut()
        {
            var app = AppFixture.Start("mario.rossi", "Mario2024!");
            app.Execute("answer Chiudi");
            app.Execute("tap Dashboard");
            // The main offer pops up over it once per sign-in (job 8), a moment after it appears.
            app.Execute("wait 2");
            Assert.Contains("(Dashboard)", app.Execute("tap CHIUDI"));
            Assert.Contains("(ModifyDallerixID)", app.Execute("tap Modifica Account"));
            Assert.Contains("(ContractsList)", app.Execute("tap I Tuoi Contratti"));
            Assert.Contains("(AllBills)", app.Execute("tap Le Tue Bollette"));
            // Each contact option hands off to the system; the asserts look only for the scheme of
            // the opened URI, mail first and then phone.
            app.Execute("tap Contattaci");
            Assert.Contains("[opened] mailto:", app.Execute("answer - Invia una email"));
            app.Execute("tap Contattaci");
            Assert.Contains("[opened] tel:", app.Execute("answer - Chiamaci"));

            // Disconnetti asks first: Annulla keeps the menu, Conferma signs out, and the sign-out
            // must hold across a restart.
            app.Execute("tap Disconnetti");
            Assert.Contains("-- menu --", app.Execute("answer Annulla"));
            app.Execute("tap Disconnetti");
            Assert.Contains("CREA UN ACCOUNT", app.Execute("answer Conferma"));
            Assert.Contains("CREA UN ACCOUNT", AppFixture.Restart().Execute("show"));
        }
    }
}
