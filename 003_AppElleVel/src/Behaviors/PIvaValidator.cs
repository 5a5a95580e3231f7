/*
 * Checks an InputEntry's text on every change with CheckPartitaIva, publishes the result through
 * the two-way IsValid and colors text, border and background like the other validators. The check
 * reads the entry's own Text, not the event's new value, and may rewrite it: a leading "IT" is
 * removed. Setting Text raises TextChanged again, so the shortened text is checked in a nested
 * call before the outer check finishes.
 */
using Xamarin.Forms;
using System.Text.RegularExpressions;
using System;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    /// <summary>
    /// Behavior per la validazione della Partita IVA
    /// </summary>
    public class PIvaValidator: Behavior<InputEntry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(PIvaValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        private bool DefaultTextColorSetted = false;
        private Color DefaultTextColor;
        /// <summary>
        /// Anchored, so the whole text must be the 11 digits.
        /// </summary>
        private const string regx = "^[0-9]{11}$";

        protected override void OnAttachedTo(InputEntry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            CheckValidation(bindable, new TextChangedEventArgs(null, string.Empty));
            base.OnAttachedTo(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            CheckValidation(sender, e);
        }

        private void CheckValidation(object sender, TextChangedEventArgs e)
        {
            if (!DefaultTextColorSetted)
            {
                DefaultTextColor = (sender as InputEntry).TextColor;
                DefaultTextColorSetted = true;
            }
            // Blank text counts as valid and leaves the colors as they are; the attach-time call
            // with empty text takes this branch.
            if (e.NewTextValue != null && !string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                IsValid = CheckPartitaIva(sender as InputEntry);
                (sender as InputEntry).TextColor = IsValid ? DefaultTextColor : Color.FromHex("F5A623");

                (sender as InputEntry).BorderColor = IsValid ? (sender as InputEntry).DefaultBorderColor : Color.FromHex("F5A623");

                (sender as InputEntry).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                IsValid = true;
            }
        }

        private bool CheckPartitaIva(InputEntry currentInput)
        {
            bool flag = true;
            int x = 0, y = 0, z;
            if(!int.TryParse(currentInput.Text, out z))
            {
                if (currentInput.Text.StartsWith("IT"))
                {
                    currentInput.Text = currentInput.Text.Substring(2);
                }
                else
                {
                    flag = false;
                }
            }
            // Digit checksum: digits at even positions are added as they are, and digits at odd
            // positions are doubled and reduced by 9 when over 9. A character that is not a digit
            // counts as 0. For example, a 7 at position 1 becomes 14, then 5.
            char[] cifra = currentInput.Text.ToCharArray();
            for (int i = 0; i < cifra.Length; i++)
            {
                int.TryParse(cifra[i].ToString(), out z);

                if (i % 2 == 0)
                {
                    y += z;
                }
                else
                {
                    z *= 2;
                    x += z > 9 ? z - 9 : z;
                }
            }
            // The combined total must be a multiple of 10 for the text to go on to the pattern
            // test.
            flag = ((x + y) % 10) == 0;
            if (flag)
            {
                // The anchored pattern then rejects anything but exactly 11 digits, including text
                // whose non-digits were counted as 0 above.
                if (!new Regex(regx).IsMatch(currentInput.Text))
                {
                    flag = false;
                }
            }

            return flag;
        }

        protected override void OnDetachingFrom(InputEntry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
