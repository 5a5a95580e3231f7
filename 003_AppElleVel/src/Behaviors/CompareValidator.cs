/*
 * Marks an InputEntry valid only when its text equals TextToCompare, checking on attach and after
 * every text change. It recolours the entry orange on a mismatch and restores its colours on a
 * match. Empty text counts as valid.
 */
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;

namespace App_ElleVel.Behaviors
{
    public class CompareValidator : Behavior<InputEntry>
    {
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            propertyName: "IsValid",
            returnType: typeof(bool),
            declaringType: typeof(CompareValidator),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Changing this value does not trigger a recheck by itself; the entry is only checked
        /// again on its next text change.
        /// </summary>
        public static readonly BindableProperty TextToCompareProperty = BindableProperty.Create(
            propertyName: "TextToCompare",
            returnType: typeof(string),
            declaringType: typeof(CompareValidator),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Each instance keeps the default text colour of the entry it is attached to.
        /// </summary>
        private bool DefaultTextColorSetted = false;
        /// <summary>
        /// Recorded once at attach, before any recolouring, so a later match restores the entry's
        /// original text colour.
        /// </summary>
        private Color DefaultTextColor;

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set
            {
                SetValue(IsValidProperty, value);
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public string TextToCompare
        {
            get => (string)GetValue(TextToCompareProperty);
            set
            {
                SetValue(TextToCompareProperty, value);
                OnPropertyChanged(nameof(TextToCompare));
            }
        }

        protected override void OnAttachedTo(InputEntry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            // Runs a first check with empty text, which stores the default colour and sets IsValid
            // true.
            CheckValidation(bindable, new TextChangedEventArgs(null, string.Empty));
            base.OnAttachedTo(bindable);
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            CheckValidation(sender, e);
        }
        private void CheckValidation(object sender, TextChangedEventArgs e)
        {
            if (!DefaultTextColorSetted)
            {
                DefaultTextColor = ((InputEntry)sender).TextColor;
                DefaultTextColorSetted = true;
            }
            // Only null or empty text skips the comparison, so text made only of spaces is still
            // compared and can fail.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // Uses ordinal, case-sensitive string equality: for example, "Abc" against "abc"
                // is a mismatch.
                IsValid = e.NewTextValue == TextToCompare;
                ((InputEntry)sender).TextColor = IsValid ? DefaultTextColor : Color.FromHex("F5A623");
                ((InputEntry)sender).BorderColor = IsValid ? ((InputEntry)sender).DefaultBorderColor : Color.FromHex("F5A623");
                ((VisualElement)(InputEntry)sender).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                // Colours are left unchanged here, keeping whatever the last non-empty check
                // applied.
                IsValid = true;
            }
        }

        protected override void OnDetachingFrom(InputEntry bindable)
        {
            // Removes the handler added in OnAttachedTo, so a detached entry is no longer checked.
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
