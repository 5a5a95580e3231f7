using System;
using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// Entry with the border the styles and validators set. Return moves the focus to Next when it
    /// is set; on the last entry of a form it raises Clicked instead, which submits the form.
    /// </summary>
    public class InputEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(InputEntry), Color.Default);

        /// <summary>
        /// The border colour the validators restore once the text is valid again.
        /// </summary>
        public static readonly BindableProperty DefaultBorderColorProperty =
            BindableProperty.Create(nameof(DefaultBorderColor), typeof(Color), typeof(InputEntry), Color.Default);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(InputEntry), 0);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(InputEntry), 0);

        public static readonly BindableProperty AllBordersProperty =
            BindableProperty.Create(nameof(AllBorders), typeof(bool), typeof(InputEntry), false);

        /// <summary>
        /// Forwarded to Entry.ReturnType.
        /// </summary>
        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(nameof(ReturnKeyType), typeof(ReturnType), typeof(InputEntry), ReturnType.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((Entry)bindable).ReturnType = (ReturnType)newValue);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color DefaultBorderColor { get => (Color)GetValue(DefaultBorderColorProperty); set => SetValue(DefaultBorderColorProperty, value); }
        public int BorderRadius { get => (int)GetValue(BorderRadiusProperty); set => SetValue(BorderRadiusProperty, value); }
        public int BorderWidth { get => (int)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public bool AllBorders { get => (bool)GetValue(AllBordersProperty); set => SetValue(AllBordersProperty, value); }
        public ReturnType ReturnKeyType { get => (ReturnType)GetValue(ReturnKeyTypeProperty); set => SetValue(ReturnKeyTypeProperty, value); }

        /// <summary>
        /// The element that gets the focus on Return.
        /// </summary>
        public VisualElement Next { get; set; }

        public event EventHandler Clicked;

        public InputEntry()
        {
            Completed += OnCompleted;
        }

        void OnCompleted(object sender, EventArgs e)
        {
            if (Next != null)
                Next.Focus();
            else
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
