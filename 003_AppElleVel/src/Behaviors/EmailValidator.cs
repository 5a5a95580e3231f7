/*
 * Checks an InputEntry's text as an email address on every change and publishes the result through
 * the two-way bindable IsValid. Attaching subscribes to TextChanged, then runs one check with
 * empty text, which saves the entry's current text color and sets IsValid to true. A failing
 * address gets F5A623 text and border plus a tinted background; a passing one gets the saved text
 * color, DefaultBorderColor and a transparent background.
 */
using System;
using Xamarin.Forms;
using System.Text.RegularExpressions;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    public class EmailValidator: Behavior<InputEntry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(EmailValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        /// <summary>
        /// Each instance keeps the default text color of the entry it is attached to.
        /// </summary>
        private bool DefaultTextColorSetted = false;
        private Color DefaultTextColor;
        /// <summary>
        /// The local part is a quoted string or a run of characters that starts and ends with a
        /// letter or digit and never holds two dots in a row; the domain is a bracketed dotted IPv4
        /// literal or labels ending in a final part of 2 to 24 characters.
        /// </summary>
        private const string emailRegex =
            @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        protected override void OnAttachedTo(InputEntry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            CheckValidation(bindable, new TextChangedEventArgs(null,string.Empty));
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
            if (e.NewTextValue != null && !string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                IsValid = Regex.IsMatch(e.NewTextValue,
                                       emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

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
