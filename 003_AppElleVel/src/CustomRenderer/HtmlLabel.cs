using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// Label whose Text is HTML.
    /// </summary>
    public class HtmlLabel : Label
    {
        /// <summary>
        /// Leaves the alignment to the HTML text (the terms); only a platform renderer reads it.
        /// </summary>
        public static readonly BindableProperty SkipTextAlignmentProperty =
            BindableProperty.Create(nameof(SkipTextAlignment), typeof(bool), typeof(HtmlLabel), false);

        public bool SkipTextAlignment { get => (bool)GetValue(SkipTextAlignmentProperty); set => SetValue(SkipTextAlignmentProperty, value); }

        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}
