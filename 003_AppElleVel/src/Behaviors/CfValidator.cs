/*
 * Checks an InputEntry's text with CodiceFiscale.ControlloFormaleOK on attach and on every text
 * change, and publishes the outcome through the bindable IsValid. Failing text turns the entry's
 * text, border and background orange, while passing text restores the entry's own colours. Blank
 * text counts as valid.
 */
using System;
using App_ElleVel;
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;

namespace App_ElleVel.Behaviors {
    public class CfValidator : Behavior<InputEntry> {
        /// <summary>
        /// Starts as false, but OnAttachedTo's first check sets it true at once.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            nameof(IsValid),
            typeof(bool),
            typeof(CfValidator),
            false,
            BindingMode.OneWay);

        private const string regx = "[0-9]{11}";
        /// <summary>
        /// Each instance keeps the default text colour of the entry it is attached to.
        /// </summary>
        private bool DefaultTextColorSetted = false;
        /// <summary>
        /// Captured on the first check, which runs at attach before any recolouring, so passing
        /// text restores the entry's original colour.
        /// </summary>
        private Color DefaultTextColor;

        public bool IsValid {
            get => (bool)GetValue(IsValidProperty);
            set {
                SetValue(IsValidProperty, value);
                OnPropertyChanged(nameof(IsValid));
            }
        }

        protected override void OnAttachedTo(InputEntry bindable) {
            bindable.TextChanged += HandleTextChanged;
            // An empty first check records the default colour and sets IsValid true without
            // changing any colours.
            CheckValidation(bindable, new TextChangedEventArgs(null, string.Empty));

            base.OnAttachedTo(bindable);
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e) {
            CheckValidation(sender, e);
        }
        private void CheckValidation(object sender, TextChangedEventArgs e)
        {
            if (!DefaultTextColorSetted)
            {
                DefaultTextColor = ((InputEntry)sender).TextColor;
                DefaultTextColorSetted = true;
            }
            // Null, empty or whitespace-only text goes to the else branch, which leaves the
            // colours as the last non-blank check set them.
            if (e.NewTextValue != null && !String.IsNullOrWhiteSpace(e.NewTextValue))
            {
                // The background uses the same orange with a low-alpha prefix. The border resets
                // to the entry's own DefaultBorderColor.
                IsValid = CodiceFiscale.ControlloFormaleOK(e.NewTextValue);
                ((InputEntry)sender).TextColor = IsValid ? DefaultTextColor : Color.FromHex("F5A623");
                ((InputEntry)sender).BorderColor = IsValid ? ((InputEntry)sender).DefaultBorderColor : Color.FromHex("F5A623");
                ((VisualElement)(InputEntry)sender).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                IsValid = true;
            }
        }


        protected override void OnDetachingFrom(InputEntry bindable) {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
