using System;
using App_ElleVel.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace App_ElleVel.Charts.Objects
{
    /// <summary>
    /// One arc of a GaugeChart. It fills the chart's AbsoluteLayout and draws, around its centre,
    /// the arc from StartAngle through SweepAngle degrees (0 points right, angles turn clockwise)
    /// on a circle of ParentChart.Radius times half the smaller side. It redraws whenever a
    /// property or its size changes, so the sweep animation shows.
    /// </summary>
    public class Segment : ContentView
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Segment), Color.Default, propertyChanged: Redraw);

        public static readonly BindableProperty StrokeWidthProperty =
            BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(Segment), 1f, propertyChanged: Redraw);

        public static readonly BindableProperty StartAngleProperty =
            BindableProperty.Create(nameof(StartAngle), typeof(float), typeof(Segment), 0f, propertyChanged: Redraw);

        public static readonly BindableProperty SweepAngleProperty =
            BindableProperty.Create(nameof(SweepAngle), typeof(float), typeof(Segment), 0f, propertyChanged: Redraw);

        readonly Path _arc = new Path();

        public Segment()
        {
            AbsoluteLayout.SetLayoutBounds(this, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
            Content = _arc;
            SizeChanged += (sender, e) => Draw();
        }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public float StartAngle { get => (float)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
        public float SweepAngle { get => (float)GetValue(SweepAngleProperty); set => SetValue(SweepAngleProperty, value); }

        /// <summary>
        /// The chart holding this segment; its Radius sizes the arc.
        /// </summary>
        public GaugeChart ParentChart { get; set; }

        static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            ((Segment)bindable).Draw();
        }

        void Draw()
        {
            _arc.Stroke = new SolidColorBrush(Color);
            _arc.StrokeThickness = StrokeWidth;
            if (Width <= 0 || Height <= 0)
                return;

            var center = new Point(Width / 2, Height / 2);
            var radius = Math.Min(Width, Height) / 2 * (ParentChart?.Radius ?? 1);
            var figure = new PathFigure { StartPoint = PointAt(center, radius, StartAngle) };
            figure.Segments.Add(new ArcSegment(PointAt(center, radius, StartAngle + SweepAngle), new Size(radius, radius), 0,
                SweepDirection.Clockwise, SweepAngle > 180));
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            _arc.Data = geometry;
        }

        static Point PointAt(Point center, double radius, float degrees)
        {
            return new Point(center.X + radius * Math.Cos(degrees.ToRadians()), center.Y + radius * Math.Sin(degrees.ToRadians()));
        }
    }
}
