/*
 * Collapses and regrows a BoxView's height, and slides it in from above, each time the ReAnimate
 * property changes. Bound values set the target height, the vertical offset, the pause between
 * collapse and regrow, and the easing by name. OnPropertyChanged watches only ReAnimate, so
 * changing the other properties alone never plays anything.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace App_ElleVel.Behaviors {
    public class AnimateBarSizeBehavior : BehaviorBase<BoxView> {
        /// <summary>
        /// Holds an easing name, defaulting to "SinIn"; the value must match one of the names
        /// GetEasing knows, or the replay throws.
        /// </summary>
        public static readonly BindableProperty EasingFunctionProperty =
            BindableProperty.Create("EasingFunction", typeof(string), typeof(AnimateBarSizeBehavior),
                nameof(Easing.SinIn));


        /// <summary>
        /// Target height for the regrow step; zero or a negative value skips the height animation.
        /// </summary>
        public static readonly BindableProperty HeightSizeProperty =
            BindableProperty.Create("HeightSize", typeof(double), typeof(AnimateBarSizeBehavior), (double)0);

        public static readonly BindableProperty TranslateYProperty =
            BindableProperty.Create("TranslateY", typeof(double), typeof(AnimateBarSizeBehavior), (double)0);

        /// <summary>
        /// The value itself is never read, so only a change matters: switching true to false
        /// replays just as false to true does, while setting the same value again raises no change.
        /// </summary>
        public static readonly BindableProperty ReAnimateProperty =
            BindableProperty.Create("ReAnimate", typeof(bool), typeof(AnimateBarSizeBehavior), false);

        /// <summary>
        /// Pause in milliseconds between the end of the collapse and the start of the regrow.
        /// </summary>
        public static readonly BindableProperty DelayProperty =
            BindableProperty.Create("Delay", typeof(int), typeof(AnimateBarSizeBehavior), 0);

        public PropertyChangingEventHandler PropChangeHandler;

        public string EasingFunction {
            get => (string)GetValue(EasingFunctionProperty);
            set => SetValue(EasingFunctionProperty, value);
        }

        public double HeightSize {
            get => (double)GetValue(HeightSizeProperty);
            set => SetValue(HeightSizeProperty, value);
        }

        public double TranslateY {
            get => (double)GetValue(TranslateYProperty);
            set => SetValue(TranslateYProperty, value);
        }

        public int Delay {
            get => (int)GetValue(DelayProperty);
            set => SetValue(DelayProperty, value);
        }

        public bool ReAnimate {
            get => (bool)GetValue(ReAnimateProperty);
            set => SetValue(ReAnimateProperty, value);
        }


        /// <summary>
        /// Maps a name to a built-in easing by exact, case-sensitive match, e.g. "CubicOut" gives
        /// Easing.CubicOut; any other string, including null, reaches the default case and throws
        /// ArgumentException.
        /// </summary>
        private static Easing GetEasing(string easingName) {
            switch (easingName) {
                case "BounceIn":
                    return Easing.BounceIn;
                case "BounceOut":
                    return Easing.BounceOut;
                case "CubicInOut":
                    return Easing.CubicInOut;
                case "CubicOut":
                    return Easing.CubicOut;
                case "Linear":
                    return Easing.Linear;
                case "SinIn":
                    return Easing.SinIn;
                case "SinInOut":
                    return Easing.SinInOut;
                case "SinOut":
                    return Easing.SinOut;
                case "SpringIn":
                    return Easing.SpringIn;
                case "SpringOut":
                    return Easing.SpringOut;
                default:
                    throw new ArgumentException($"{easingName} is not valid");
            }
        }

        protected override void OnAttachedTo(BoxView bindable) {
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(BoxView bindable) {
            base.OnDetachingFrom(bindable);
        }

        protected override async void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "ReAnimate") {
                if (HeightSize > 0) {
                    var dismiss = new Animation(h => AssociatedObject.HeightRequest = h,
                        AssociatedObject.HeightRequest, 0, GetEasing(EasingFunction));
                    var showUp = new Animation(h => AssociatedObject.HeightRequest = h, 0, HeightSize,
                        GetEasing(EasingFunction));
                    // Runs the collapse at a 10 ms frame rate over 400 ms, and its finished
                    // callback waits Delay before starting the regrow under the same name; e.g.
                    // HeightSize 120 and Delay 200 take 400 ms down to 0, a 200 ms pause, then 400
                    // ms up to 120.
                    dismiss.Commit(AssociatedObject, nameof(AnimateBarSizeBehavior), 10, 400, GetEasing(EasingFunction),
                        async (s, e) => {
                            await Task.Delay(Delay);
                            showUp.Commit(AssociatedObject, nameof(AnimateBarSizeBehavior), 10, 400, GetEasing(EasingFunction));
                        });
                }

                // Reached without waiting for the height animation, so both effects play at the
                // same time.
                if (TranslateY > 0) {
                    // A 1 ms fade hides the box before it moves, so the jump to the raised
                    // position is not seen; it then fades in over 500 ms and stays offset, e.g.
                    // TranslateY 30 leaves it 30 units above its layout position.
                    await AssociatedObject.FadeTo(0, 1u, GetEasing(EasingFunction));
                    AssociatedObject.TranslationY = -TranslateY;
                    await AssociatedObject.FadeTo(1, 500u, GetEasing(EasingFunction));
                }
            }
        }
    }
}
