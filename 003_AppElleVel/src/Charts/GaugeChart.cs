/*
 * Draws the Segment objects as children of an AbsoluteLayout and grows each one's sweep angle from
 * zero. A new Segments value rebuilds the layout and animates it. Any change to ReAnimate replays
 * the same animation on the current segments.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using App_ElleVel.Charts.Objects;
using Xamarin.Forms;

namespace App_ElleVel.Charts {
    public class GaugeChart : ContentView {
        public static readonly BindableProperty
            SegmentsProperty = BindableProperty.Create("Segments", typeof(IEnumerable<Segment>), typeof(GaugeChart),
                null, BindingMode.OneWay, null, OnSegmentsPropertyChanged);

        public static readonly BindableProperty RadiusProperty = BindableProperty.Create("Radius", typeof(float),
            typeof(GaugeChart), (1.0f), BindingMode.Default, null, null);

        public static readonly BindableProperty ReAnimateProperty = BindableProperty.Create("ReAnimate",
            typeof(bool), typeof(GaugeChart), false, BindingMode.OneWay, null, OnReanimatePropertyChanged);

        public GaugeChart() {
            Content = new AbsoluteLayout();
        }

        static void OnReanimatePropertyChanged(BindableObject bindable, object oldValue, object newValue) {
            var gaugeChart = (GaugeChart)bindable;
            // Nothing to replay until Segments has been set.
            if (newValue != null && gaugeChart.Segments != null) {
                ((AbsoluteLayout)gaugeChart.Content).Children.Clear();
                // Clears the children before adding them again, so replays do not add duplicates;
                // each segment gets this chart as ParentChart before it is added.
                foreach (var segment in gaugeChart.Segments) {
                    segment.ParentChart = gaugeChart;
                    ((AbsoluteLayout)gaugeChart.Content).Children.Add(segment);
                    Task.Run(() => { Animate(segment); });
                }
            }
        }

        public float Radius {
            get { return (float)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public IEnumerable<Segment> Segments {
            get => (IEnumerable<Segment>)GetValue(SegmentsProperty);
            set => SetValue(SegmentsProperty, value);
        }

        public bool ReAnimate {
            get => (bool)GetValue(ReAnimateProperty);
            set => SetValue(ReAnimateProperty, value);
        }

        static void OnSegmentsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue) {
            var gaugeChart = (GaugeChart)bindable;
            if (newvalue != null) {
                ((AbsoluteLayout)gaugeChart.Content).Children.Clear();
                // Runs on every non-null assignment; setting null leaves the existing children in
                // place.
                foreach (var segment in (IEnumerable<Segment>)newvalue) {
                    segment.ParentChart = gaugeChart;
                    ((AbsoluteLayout)gaugeChart.Content).Children.Add(segment);
                    Task.Run(() => { Animate(segment); });
                }
            }
        }

        /// <summary>
        /// Reads the segment's current SweepAngle as the end value, then steps from 0 at a 16 ms
        /// frame rate over 1000 ms; e.g. a segment at 90 is drawn from 0 up to 90 over one second.
        /// </summary>
        private static void Animate(Segment segment) {
            new Animation(h => { segment.SweepAngle = (float)h; }, 0, segment.SweepAngle, Easing.SinIn)
                .Commit(segment, "GaugeAnimation", 16, 1000);
        }
    }
}
