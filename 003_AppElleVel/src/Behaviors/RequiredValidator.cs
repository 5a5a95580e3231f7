/*
 * Marks an InputEntry as invalid while its text is blank, reporting through the two-way IsValid
 * and recoloring border and background. Unlike the other validators it runs no check on attach, so
 * IsValid keeps its default of false until the first TextChanged.
 */
using Xamarin.Forms;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Behaviors
{
    public class RequiredValidator : Behavior<InputEntry>
    {
        public Color DefaultFailColor { get; set; }

        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(RequiredValidator), false, BindingMode.TwoWay);

        public bool IsValid { get { return (bool)GetValue(IsValidProperty); } set { SetValue(IsValidProperty, value); OnPropertyChanged(); } }

        protected override void OnAttachedTo(InputEntry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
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
                // Whitespace-only text fails: "   " sets IsValid false, while "a" sets it true.
                IsValid = !string.IsNullOrWhiteSpace(e.NewTextValue);

                (sender as InputEntry).BorderColor = IsValid ? (sender as InputEntry).DefaultBorderColor : Color.FromHex("F5A623");

                (sender as InputEntry).BackgroundColor = IsValid ? Color.Transparent : Color.FromHex("1AF5A623");
            }
            else
            {
                // Null text also fails, and the colors are left as they were.
                IsValid = false;
            }
        }

        protected override void OnDetachingFrom(InputEntry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
