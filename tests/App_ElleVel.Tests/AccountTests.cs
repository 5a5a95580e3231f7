using System.Linq;
using System.Text.Json;
using Xunit;

namespace App_ElleVel.Tests
{
    /// <summary>Recover, Register and Account, each from the start, reading the server's outbox for PINs and messages.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Blocks on .Result to fetch the server's outbox list, which holds every message "sent"
        /// since the server started. The result is a JSON array of objects with To, Text and
        /// optional Pin and Token.
        /// </summary>
        static JsonElement[] Outbox() =>
            JsonDocument.Parse(AppFixture.Web.GetStringAsync("https://billing-api.example/stub/outbox").Result).RootElement.EnumerateArray().ToArray();

        /// <summary>
        /// ServiceStack.Text leaves out null properties by default, so only messages that carry a
        /// PIN have a Pin property; TryGetProperty skips the others. Taking the last one gives the
        /// newest PIN. Store.Start drops earlier pendings of the same kind for the account, so
        /// older PINs would not match anyway.
        /// </summary>
        static string LastPin() => Outbox().Last(m => m.TryGetProperty("Pin", out _)).GetProperty("Pin").ToString();

        /// <summary>
        /// Covers a password reset by email, username recovery by SMS and by email, then a password
        /// reset by SMS PIN that ends with a real sign-in.
        /// </summary>
        [Fact]
        public void RecoverPasswordBySmsPinOrEmailAndUsernameByPhoneOrEmail()
        {
            var screen = AppFixture.Start();
            screen.Execute("tap Accedi Qui");
            screen.Execute("tap Recupera");
            screen.Execute("tap Vuoi verificare il reset password tramite Email");
            screen.Execute("type email anna.bianchi@mail.example");
            Assert.Contains("Una email è stata inviata", screen.Execute("tap INVIA EMAIL DI RESET"));
            screen.Execute("answer Ok");
            screen.Execute("tap Recupera");
            screen.Execute("tap Username");
            screen.Execute("type phoneNumber +39 333 9876543");
            Assert.Contains("Un SMS contentente la tua Username", screen.Execute("tap INVIA SMS DI RECUPERO"));
            screen.Execute("answer Ok");
            screen.Execute("tap Recupera");
            screen.Execute("tap Username");
            screen.Execute("tap Vuoi effettuare il recupero tramite Email");
            screen.Execute("type email laura.neri@mail.example");
            Assert.Contains("Una email contentente la tua Username", screen.Execute("tap INVIA EMAIL DI RECUPERO"));
            screen.Execute("answer Ok");
            // Joins each message as "To: Text" so one list can be checked for both recipient and
            // wording; JsonElement.ToString returns a string property's plain value.
            var sent = Outbox().Select(m => m.GetProperty("To") + ": " + m.GetProperty("Text")).ToList();
            Assert.Contains(sent, m => m.StartsWith("anna.bianchi@mail.example: ") && m.Contains("reimpostare la password"));
            // The expected recipient is the typed number without spaces or the +39 prefix, the
            // form Store.Phone reduces numbers to.
            Assert.Contains("3339876543: DALLERIX: la tua username è anna.bianchi", sent);
            Assert.Contains("laura.neri@mail.example: DALLERIX: la tua username è laura.neri", sent);

            screen.Execute("tap Recupera");
            screen.Execute("type phoneNumber +39 3331234567");
            Assert.Contains("Abbiamo inviato un SMS al numero +39 3331234567", screen.Execute("tap INVIA PIN RESET"));
            // Two wrong PINs check two different errors: "12x4" is not a number and fails the form
            // check, while "1" is well formed but does not match.
            screen.Execute("type pin 12x4");
            screen.Execute("type password Nuova2024!");
            Assert.Contains("Compila correttamente i campi necessari", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            screen.Execute("type pin 1");
            Assert.Contains("PIN non valido", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            // Uses the PIN from the reset SMS just sent to +39 3331234567.
            screen.Execute("type pin " + LastPin());
            Assert.Contains("Conferma avvenuta con successo", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            // Signing in with the new password shows the reset was applied to mario.rossi's
            // account.
            screen.Execute("type username mario.rossi");
            screen.Execute("type password Nuova2024!");
            Assert.Contains("label nameSurname: Mario Rossi", screen.Execute("tap ACCEDI"));
        }

        /// <summary>
        /// Registers a new user on a business contract, goes through the terms, fails the contact
        /// checks while offline, then verifies by SMS PIN and signs in.
        /// </summary>
        [Fact]
        public void RegisterABusinessVerifiedBySmsThenItSignsInWithItsContract()
        {
            var screen = AppFixture.Start();
            screen.Execute("tap CREA UN ACCOUNT");
            // Typing a username already in the seed data shows the duplicate warning at once,
            // before any other field is filled.
            Assert.Contains("Username già esistente", screen.Execute("type username mario.rossi"));
            screen.Execute("type password Prova2024!");
            screen.Execute("type rpassword Prova2024!");
            screen.Execute("type customerCode 999999");
            // "wait 2" gives the customer-code lookup time to finish before its result is read.
            Assert.Contains("Codice cliente non trovato", screen.Execute("wait 2"));
            Assert.Contains("Compila correttamente", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            Assert.DoesNotContain("Username già esistente", screen.Execute("type username ditta.blu"));
            screen.Execute("type customerCode 300200");
            screen.Execute("wait 2");
            // Customer code 300200 leads to the business form, so the next page asks for a VAT
            // number.
            Assert.Contains("entry vat: [P.IVA Azienda *]", screen.Execute("tap CONTINUA"));
            screen.Execute("type name Luca");
            screen.Execute("type surname Blu");
            screen.Execute("type businessName Blu Srl");
            screen.Execute("type vat 12345678903");
            screen.Execute("tap CONTINUA");
            Assert.Contains("Condizioni d'uso del DALLERIX ID", screen.Execute("wait 2"));
            // Confirming before both toggles are set must be refused.
            Assert.Contains("E' necessario accettare", screen.Execute("tap Conferma"));
            screen.Execute("answer Ok");
            screen.Execute("toggle terms");
            screen.Execute("toggle conditions");
            screen.Execute("tap Conferma");
            // Offline, the e-mail and phone checks and the request itself show the connection alert.
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", screen.Execute("type email blu@mail.example"));
            screen.Execute("answer OK");
            Assert.Contains("Errore di connessione al server", screen.Execute("tap INVIA EMAIL DI VERIFICA"));
            screen.Execute("answer OK");
            screen.Execute("tap Vuoi effettuare la verifica tramite SMS");
            Assert.Contains("Errore di connessione al server", screen.Execute("type phoneNumber +39 3401112222"));
            screen.Execute("answer OK");
            // Online puts back the same client object, so the registration continues in the
            // session it had before going offline.
            AppFixture.Online();
            Assert.Contains("Il pin è stato correttamente inviato", screen.Execute("tap INVIA PIN DI VERIFICA"));
            screen.Execute("answer Ok");
            screen.Execute("type pin 12x4");
            Assert.Contains("Compila correttamente i campi necessari", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            screen.Execute("type pin 1");
            Assert.Contains("PIN non valido", screen.Execute("tap CONTINUA"));
            screen.Execute("answer Ok");
            screen.Execute("type pin " + LastPin());
            Assert.Contains("Congratulazioni!", screen.Execute("tap CONTINUA"));
            // FINE returns to the login page, shown as "(Login)" in the screen text.
            Assert.Contains("(Login)", screen.Execute("tap FINE"));
            screen.Execute("type username ditta.blu");
            screen.Execute("type password Prova2024!");
            var shown = screen.Execute("tap ACCEDI");
            Assert.Contains("label nameSurname: Blu Srl", shown);
            // The contract's customer code on the first page after sign-in shows the registration
            // linked the contract to the new account.
            Assert.Contains("300200", shown);
        }

        [Fact]
        public void AccountShowsAndChangesDataPhoneEmailAndPassword()
        {
            // Starts with saved credentials, as if mario.rossi had signed in before.
            var screen = AppFixture.Start("mario.rossi", "Mario2024!");
            // Closes the first alert shown at start so the account pages can be reached.
            screen.Execute("answer Chiudi");
            screen.Execute("tap Modifica Account");
            var shown = screen.Execute("tap Modifica Dati");
            Assert.Contains("entry cf: [Il tuo Codice Fiscale *] RSSMRA80E12F205L", shown);
            Assert.Contains("entry homeAddress: [Indirizzo di residenza] Via Roma 10", shown);
            screen.Execute("type homeAddress Via Verdi 7");
            Assert.Contains("Informazioni correttamente salvate", screen.Execute("tap CONFERMA"));
            screen.Execute("answer Ok");
            Assert.Contains("entry homeAddress: [Indirizzo di residenza] Via Verdi 7", screen.Execute("tap Modifica Dati"));
            screen.Execute("back");

            // The phone is shown as the seed holds it, without +39; after the change it is shown
            // as typed, with the prefix.
            Assert.Contains("actualPhone: 3331234567", screen.Execute("tap Modifica Contatti"));
            screen.Execute("type phoneNumber +39 3471234567");
            Assert.Contains("Riceverai un SMS", screen.Execute("tap INVIA PIN DI CONFERMA"));
            screen.Execute("answer Ok");
            screen.Execute("type pin 1");
            Assert.Contains("PIN non valido", screen.Execute("tap CONFERMA PIN"));
            screen.Execute("answer Ok");
            screen.Execute("type pin " + LastPin());
            Assert.Contains("confermato correttamente", screen.Execute("tap CONFERMA PIN"));
            screen.Execute("answer Ok");
            Assert.Contains("actualPhone: +39 3471234567", screen.Execute("tap Modifica Contatti"));
            Assert.Contains("actualEmail: mario.rossi@mail.example", screen.Execute("tap Modifica Email"));
            screen.Execute("type email mario.new@mail.example");
            Assert.Contains("Riceverai un email", screen.Execute("tap INVIA EMAIL DI CONFERMA"));
            screen.Execute("answer Ok");
            // The email change is only checked up to the message sent to the new address; the new
            // address is never confirmed.
            Assert.Contains(Outbox(), m => m.GetProperty("To").GetString() == "mario.new@mail.example");

            screen.Execute("tap Modifica Password");
            screen.Execute("type oldPassword Sbagliata1");
            screen.Execute("type newPassword Nuova2024!");
            screen.Execute("type rpassword Nuova2024!");
            Assert.Contains("La vecchia password non è corretta", screen.Execute("tap CONFERMA"));
            screen.Execute("answer Ok");
            screen.Execute("type oldPassword Mario2024!");
            Assert.Contains("La password è stata modificata", screen.Execute("tap CONFERMA"));
            // A password change sends the app back to its start page, which offers "Accedi Qui".
            Assert.Contains("Accedi Qui", screen.Execute("answer Ok"));
            screen.Execute("tap Accedi Qui");
            screen.Execute("type username mario.rossi");
            screen.Execute("type password Nuova2024!");
            Assert.Contains("label nameSurname: Mario Rossi", screen.Execute("tap ACCEDI"));

            // Offline: each request shows the connection alert and the page stays usable.
            AppFixture.Offline();
            Assert.Contains("Errore di connessione al server", screen.Execute("tap Modifica Account"));
            screen.Execute("answer OK");
            screen.Execute("tap Modifica Password");
            screen.Execute("type oldPassword Nuova2024!");
            screen.Execute("type newPassword Nuova2025!");
            screen.Execute("type rpassword Nuova2025!");
            Assert.Contains("Errore di connessione al server", screen.Execute("tap CONFERMA"));
            Assert.DoesNotContain("(busy)", screen.Execute("answer OK"));
            screen.Execute("back");
            // Going back while offline raises one more connection alert, which must be answered
            // before Modifica Contatti can be tapped.
            screen.Execute("answer OK");
            screen.Execute("tap Modifica Contatti");
            // Typing a phone number starts a server check, so the connection alert appears before
            // the PIN is requested.
            Assert.Contains("Errore di connessione al server", screen.Execute("type phoneNumber +39 3471234568"));
            screen.Execute("answer OK");
            Assert.Contains("Errore di connessione al server", screen.Execute("tap INVIA PIN DI CONFERMA"));
            Assert.DoesNotContain("(busy)", screen.Execute("answer OK"));
        }
    }
}
