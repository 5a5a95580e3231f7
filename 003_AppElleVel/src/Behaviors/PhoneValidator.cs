/*
 * Checks an InputEntry's text against phoneRegex on every change, publishes the result through the
 * two-way IsValid and recolors text, border and background to match. Attaching subscribes to
 * TextChanged and runs one check with empty text, which saves the entry's starting text color and
 * sets IsValid to true; empty text later also counts as valid.
 */
using System;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    public class PhoneValidator : Behavior<InputEntry>
    {
        /// <summary>
        /// The "??" are lazy quantifiers; they change only the order the matches are tried in, not
        /// which strings match.
        /// </summary>
        private const string phoneRegex = @"^((\+)39[\. ]??)?3\d{2}[\. ]??\d{6,7}$";

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(PhoneValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        
        /// <summary>
        /// Each instance keeps the default text color of the entry it is attached to.
        /// </summary>
        private bool DefaultTextColorSetted = false;
        private Color DefaultTextColor;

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
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // IgnoreCase changes nothing for this pattern of digits and symbols; a match
                // running past 250 ms throws RegexMatchTimeoutException.
                IsValid = Regex.IsMatch(e.NewTextValue,
                                       phoneRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
                (sender as InputEntry).TextColor = IsValid ? DefaultTextColor : Color.FromHex("F5A623");
                (sender as InputEntry).BorderColor = IsValid ? (sender as InputEntry).DefaultBorderColor : Color.FromHex("F5A623");
                (sender as InputEntry).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                IsValid = true;
            }
        }

        protected override void OnDetachingFrom(InputEntry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
