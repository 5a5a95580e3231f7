/*
 * Checks three starts of the app through AppFixture: with no account it shows the walkthrough,
 * with saved credentials the menu, and with the server stopped a connection alert that gives way
 * to the Login page once answered.
 */
using Xunit;

namespace App_ElleVel.Tests
{
    public class StartTests
    {
        [Fact]
        public void FreshStartShowsTheWalkthroughAndASavedAccountLandsOnTheMenu()
        {
            var screen = AppFixture.Start().Execute("show");
            Assert.Contains("Accedi Qui", screen);
            Assert.Contains("CREA UN ACCOUNT", screen);

            // The two arguments act as the saved account, so this start reaches the menu instead
            // of the walkthrough.
            screen = AppFixture.Start("mario.rossi", "Mario2024!").Execute("show");
            Assert.Contains("-- menu --", screen);
            Assert.Contains("Disconnetti", screen);

            // Offline, the sign-in fails to connect: the alert, then the Login page.
            AppFixture.StopServer();
            var phone = AppFixture.Restart();
            Assert.Contains("Errore di connessione al server", phone.Execute("show"));
            Assert.Contains("(Login)", phone.Execute("answer OK"));
        }
    }
}
