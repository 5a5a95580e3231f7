using Xamarin.Forms;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    /// <summary>
    /// Behavior to validate a max length in an Entry.
    /// </summary>
    public class MaxLengthValidator : Behavior<InputEntry>
    {
        /// <summary>
        /// The name strings of this property and IsValidProperty are swapped, so bindings and
        /// change notifications by name will resolve to the other property.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
        BindableProperty.Create("IsValid", typeof(int), typeof(MaxLengthValidator), 0, BindingMode.TwoWay);

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("MaxLength", typeof(bool), typeof(MaxLengthValidator), false, BindingMode.TwoWay);

        /// <summary>
        /// Shared across all instances; the most recently attached entry supplies the border color
        /// used to mark any entry as valid again.
        /// </summary>
        private static InputEntry currentInput;

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }

        protected override void OnAttachedTo(InputEntry bindable)
        {
            currentInput = bindable;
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
                // With the default MaxLength of 0, any text that isn't empty is invalid until
                // MaxLength is set.
                IsValid = e.NewTextValue.Length <= MaxLength;

                (sender as InputEntry).BorderColor = IsValid ? currentInput.DefaultBorderColor : Color.FromHex("F5A623");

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
