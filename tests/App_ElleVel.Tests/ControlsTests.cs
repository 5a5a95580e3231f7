/*
 * Unit tests for the app's custom controls, input validators and value converters, run on plain
 * objects without starting the app. Validators are attached to an InputEntry and judged by their
 * IsValidProperty once the text is set. Converters are called directly with the Italian culture so
 * the separators match the screens. InputEntry and SegmentedControl are driven through their Send
 * and select methods to check which events they raise.
 */
using System;
using System.Globalization;
using App_ElleVel.Behaviors;
using App_ElleVel.Charts;
using App_ElleVel.Converters;
using App_ElleVel.CustomRenderer;
using JalbeTra;
using Xamarin.Forms;
using Xunit;

namespace App_ElleVel.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// The behaviour is attached before Text is set so the validator sees the change. The
        /// result is read through the validator type's public static IsValidProperty field, found
        /// by reflection, so any validator that exposes that field works; a type without it makes
        /// GetField return null and the read throw.
        /// </summary>
        static bool Check(Behavior<InputEntry> validator, string text)
        {
            var entry = new InputEntry();
            entry.Behaviors.Add(validator);
            entry.Text = text;
            return (bool)validator.GetValue((BindableProperty)validator.GetType().GetField("IsValidProperty").GetValue(null));
        }

        [Fact]
        public void ValidatorsAcceptGoodValuesAndRejectBadOnes()
        {
            Assert.True(Check(new RequiredValidator(), "Mario"));
            // Whitespace alone must count as empty.
            Assert.False(Check(new RequiredValidator(), "   "));
            Assert.True(Check(new EmailValidator(), "mario.rossi@example.it"));
            Assert.False(Check(new EmailValidator(), "mario.rossi@"));
            Assert.True(Check(new PhoneValidator(), "+39 333 1234567"));
            Assert.True(Check(new PhoneValidator(), "3331234567"));
            // A mobile number must pass with or without the +39 prefix and spaces, while this
            // number starting with 0 must fail.
            Assert.False(Check(new PhoneValidator(), "0212345678"));
            Assert.True(Check(new PasswordValidator(), "Segreta01"));
            // The two passwords differ only in the capital letter, so an upper-case letter is
            // required.
            Assert.False(Check(new PasswordValidator(), "segreta01"));
            Assert.True(Check(new CompareValidator { TextToCompare = "Segreta01" }, "Segreta01"));
            Assert.False(Check(new CompareValidator { TextToCompare = "Segreta01" }, "Segreta02"));
            // Lower-case input must be accepted, and changing only the final character must make
            // the code fail.
            Assert.True(Check(new CfValidator(), "rssmra85t10a562s"));
            Assert.False(Check(new CfValidator(), "RSSMRA85T10A562T"));
            // For 1234567890 the standard check digit is 3: the odd-position digits sum to 25, the
            // even-position digits doubled (minus 9 when above 9) sum to 22, and 47 needs 3 to
            // reach the next ten. So a final 1 fails, and so does a twelfth character.
            Assert.True(Check(new PIvaValidator(), "12345678903"));
            Assert.False(Check(new PIvaValidator(), "12345678901"));
            Assert.False(Check(new PIvaValidator(), "12345678903X"));

            // Two VAT fields on one screen: each is checked on its own text.
            var first = new PIvaValidator();
            var firstEntry = new InputEntry();
            firstEntry.Behaviors.Add(first);
            // A second validator on another entry must not disturb the first one's result when
            // only the first entry's text changes.
            new InputEntry().Behaviors.Add(new PIvaValidator());
            firstEntry.Text = "12345678903";
            Assert.True(first.IsValid);
        }

        [Fact]
        public void GaugeReplaysWithoutSegmentsYet()
        {
            // Passes as long as setting ReAnimate on a chart with no segments throws nothing.
            new GaugeChart().ReAnimate = true;
        }

        [Fact]
        public void ConvertersGiveTheShownTexts()
        {
            var it = new CultureInfo("it-IT");
            // The format comes from the parameter, and the result is upper-cased in the given
            // culture.
            Assert.Equal("MARZO 24", new UpperCaseConverter().Convert(new DateTime(2024, 3, 1), typeof(string), "MMMM yy", it));
            // The integer part keeps Italian thousands dots, and the decimal part shows two
            // digits. 1234.996 rounds to 1235.00 before the split, so the parts are 1.235 and 00.
            Assert.Equal("1.234", new GetIntegerPartConverter().Convert(1234.567m, typeof(string), null, it));
            Assert.Equal("57", new GetDecimalPartConverter().Convert(1234.567m, typeof(string), null, it));
            Assert.Equal("1.235", new GetIntegerPartConverter().Convert(1234.996m, typeof(string), null, it));
            Assert.Equal("00", new GetDecimalPartConverter().Convert(1234.996m, typeof(string), null, it));
            // A plus is added only for positive values, negatives keep their own minus, and the
            // parameter is the number format.
            Assert.Equal("+12,3", new DisplaySignConverter().Convert(12.34m, typeof(string), "F1", it));
            Assert.Equal("-5,0", new DisplaySignConverter().Convert(-5m, typeof(string), "F1", it));
            // A non-zero count gives true and zero gives false.
            Assert.Equal(true, new MultiTriggerConverter().Convert(3, typeof(bool), null, it));
            Assert.Equal(false, new MultiTriggerConverter().Convert(0, typeof(bool), null, it));
            Assert.Equal("HeaderCalore.png", new ContractTypeImageHeaderConverter().Convert(BillTypes.Tele, typeof(ImageSource), null, it));
            Assert.Equal(Color.FromHex("f9a01b"), new ContractTypeColorConverter().Convert(BillTypes.Energy, typeof(Color), null, it));
            Assert.Equal("Gas Naturale", new ContractTypeStringConverter().Convert(BillTypes.Gas, typeof(string), null, it));
            // A string in place of a BillTypes value yields null, as does a null date.
            Assert.Null(new ContractTypeImageConverter().Convert("Gas", typeof(ImageSource), null, it));
            Assert.Null(new UpperCaseConverter().Convert(null, typeof(string), "MMM", it));
        }

        [Fact]
        public void ReturnFocusesNextOrRaisesClicked()
        {
            var password = new InputEntry { ReturnKeyType = ReturnType.Go };
            var username = new InputEntry { Next = password };
            bool focusAsked = false, clicked = false;
            password.FocusChangeRequested += (s, e) => focusAsked = e.Focus;
            username.Clicked += (s, e) => clicked = true;
            password.Clicked += (s, e) => clicked = true;

            // Completing the username asks for focus on its Next and raises no Clicked. Completing
            // the password, which has no Next, raises Clicked and leaves its ReturnType as set.
            username.SendCompleted();
            Assert.True(focusAsked);
            Assert.False(clicked);

            password.SendCompleted();
            Assert.True(clicked);
            Assert.Equal(ReturnType.Go, password.ReturnType);
        }

        [Fact]
        public void SegmentTapsAndManualSelectionRaiseTheirEvents()
        {
            var control = new SegmentedControl();
            control.Children.Add(new SegmentedControlOption { Text = "Password" });
            control.Children.Add(new SegmentedControlOption { Text = "Username" });
            // The options become buttons inside a Grid that is the control's Content, so
            // buttons[1] is the second option.
            var buttons = ((Grid)control.Content).Children;
            int changed = 0, manual = 0, previousSeen = -1;
            control.ValueChanged += (s, e) => { changed++; previousSeen = control.PreviousSelectedSegment; };
            control.ManualValueChanged += (s, e) => manual++;

            ((Button)buttons[1]).SendClicked();
            // At the time of the event the previous segment is 0, the initial selection, and the
            // new selection is 1.
            Assert.Equal((1, 1, 0), (changed, control.SelectedSegment, previousSeen));
            // A tap on the selected segment changes nothing.
            ((Button)buttons[1]).SendClicked();
            Assert.Equal(1, changed);

            // Manual selection with false raises ManualValueChanged but not ValueChanged, and
            // moves the previous segment to 1.
            control.ManualSelectSegment(0, false);
            Assert.Equal((1, 1, 0, 1), (changed, manual, control.SelectedSegment, control.PreviousSelectedSegment));
        }
    }
}
