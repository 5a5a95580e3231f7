/*
 * Checks an InputEntry's text against a password pattern on every change, publishing the result
 * through the two-way IsValid and recoloring text, border and background like the other
 * validators. The first check, made with empty text when the behavior attaches, saves the entry's
 * text color and sets IsValid to true; empty text on later edits also passes.
 */
using Xamarin.Forms;
using System.Text.RegularExpressions;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    public class PasswordValidator: Behavior<InputEntry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(PasswordValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        
        /// <summary>
        /// Each instance keeps the restore color of the entry it is attached to.
        /// </summary>
        private bool DefaultTextColorSetted = false;
        private Color DefaultTextColor;
        /// <summary>
        /// The text needs an uppercase letter, a lowercase letter and a digit somewhere, plus at
        /// least 8 characters. The symbol lookahead ends in ?, so any text meets it. "Abcdefg1"
        /// passes; "abcdefg1" fails for lack of a capital.
        /// </summary>
        private const string pwdRegex =
            @"^(?=.*?[A-Z])(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]?).{8,}$";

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
                // No RegexOptions are given, so case counts and no timeout is passed; the @ only
                // marks a verbatim identifier.
                IsValid = Regex.IsMatch(e.NewTextValue, @pwdRegex);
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
