/*
 * Moves a view around the center of its parent AbsoluteLayout to the position given by Angle in
 * degrees, whenever Angle or ReAnimate changes. The radius is the larger of the view center's
 * horizontal and vertical offsets from the layout center, and the move is applied as a translation
 * from the view's laid-out position.
 */
using System;
using Xamarin.Forms;

namespace App_ElleVel.Behaviors
{
    public class RotateAroundPointBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty AngleProperty = BindableProperty.Create("Angle", typeof(float), typeof(RotateAroundPointBehavior), default(float), BindingMode.TwoWay);
        public static readonly BindableProperty ReAnimateProperty = BindableProperty.Create("ReAnimate", typeof(bool), typeof(RotateAroundPointBehavior), default(bool), BindingMode.TwoWay);
        public float Angle { get { return AngleProperty != null ? (float)GetValue(AngleProperty) : default(float); } set { SetValue(AngleProperty, value); } }
        public bool ReAnimate { get { return ReAnimateProperty != null ? (bool)GetValue(ReAnimateProperty) : default(bool); } set { SetValue(ReAnimateProperty, value); } }
        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            base.OnDetachingFrom(bindable);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Angle" || propertyName == "ReAnimate")
            {

                // Precondition: the parent must be an AbsoluteLayout, or the cast gives null and
                // the next line throws.
                var absolutelayout = AssociatedObject.Parent as AbsoluteLayout;
                var center = new Point(absolutelayout.Width / 2, absolutelayout.Height / 2);

                var radius = Math.Max(AssociatedObject.X - center.X + AssociatedObject.Width/2, AssociatedObject.Y - center.Y + AssociatedObject.Height/2);

                var point = new Point(radius * Math.Cos(Angle.ToRadians()), radius * Math.Sin(Angle.ToRadians()));

                // Example: a 200 by 200 layout has its center at (100,100), and a 20 by 20 view
                // sits at (150,90). The radius is max(60,0)=60. At 90 degrees the point is about
                // (0,60), so the translation is (-60,60) and the view's center lands at (100,160).
                // Screen Y grows downward, so larger angles turn clockwise.
                var translationX = center.X + point.X - AssociatedObject.X - AssociatedObject.Width / 2;
                var translationY = center.Y + point.Y - AssociatedObject.Y - AssociatedObject.Height / 2;

                // The fade and the moves run on the UI thread, which owns the view. The
                // near-instant fade-out hides the jump before the view fades back in.
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        await AssociatedObject.FadeTo(0, 1, Easing.SinOut);
                        AssociatedObject.TranslationX = translationX;
                        AssociatedObject.TranslationY = translationY;
                        await AssociatedObject.FadeTo(1, 500, Easing.SinOut);

                    });
            }
        }
    }
}
