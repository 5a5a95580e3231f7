/*
 * Flags an InputEntry whose text is longer than the bindable MaxLength, reporting through the
 * two-way IsValid and recoloring the border and background. Attaching subscribes to TextChanged
 * and checks once with empty text; since 0 <= MaxLength for any non-negative limit, that first
 * check passes and applies the valid colors.
 */
using Xamarin.Forms;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    /// <summary>
    /// Behavior to validate a max length in an Entry.
    /// </summary>
    public class MaxLengthValidator : Behavior<InputEntry>
    {
        public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthValidator), 0, BindingMode.TwoWay);

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(MaxLengthValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }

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
            if (e.NewTextValue != null)
            {
                // A length equal to the limit still passes: with MaxLength 10, ten characters are
                // valid and eleven are not. With the default MaxLength of 0, any non-empty text
                // fails.
                IsValid = e.NewTextValue.Length <= MaxLength;

                (sender as InputEntry).BorderColor = IsValid ? (sender as InputEntry).DefaultBorderColor : Color.FromHex("F5A623");

                (sender as InputEntry).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                // Only null text lands here; empty text is measured against the limit above.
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
