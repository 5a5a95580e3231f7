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

            screen = AppFixture.Start("mario.rossi", "Mario2024!").Execute("show");
            Assert.Contains("-- menu --", screen);
            Assert.Contains("Disconnetti", screen);
        }
    }
}
