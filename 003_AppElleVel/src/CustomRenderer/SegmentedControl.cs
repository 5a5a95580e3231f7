using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace App_ElleVel.CustomRenderer
{
    /// <summary>
    /// A row of buttons, one per option, of which one is selected; the selected one is filled with
    /// TintColor. The first segment is selected at the start.
    /// </summary>
    public class SegmentedControl : ContentView, ISegmentedControl
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((SegmentedControl)bindable).SetSelectedSegmentManual());

        readonly Grid _segments = new Grid { ColumnSpacing = 0 };

        public SegmentedControl()
        {
            var children = new ObservableCollection<SegmentedControlOption>();
            children.CollectionChanged += (sender, e) => BuildSegments();
            Children = children;
            Content = _segments;
        }

        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }

        public new IList<SegmentedControlOption> Children { get; }

        public int SelectedSegment { get; private set; }

        /// <summary>
        /// The segment selected before the last change; already set when the events fire.
        /// </summary>
        public int PreviousSelectedSegment { get; private set; }

        /// <summary>
        /// Raised when a tap selects another segment.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raised by ManualSelectSegment.
        /// </summary>
        public event EventHandler ManualValueChanged;

        /// <summary>
        /// Selects a segment from code and raises ManualValueChanged, and ValueChanged as well when
        /// raiseValueChanged is true.
        /// </summary>
        public void ManualSelectSegment(int segment, bool raiseValueChanged)
        {
            Select(segment);
            ManualValueChanged?.Invoke(this, EventArgs.Empty);
            if (raiseValueChanged)
                ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows SelectedSegment on the buttons.
        /// </summary>
        public void SetSelectedSegmentManual()
        {
            for (int i = 0; i < _segments.Children.Count; i++)
            {
                var button = (Button)_segments.Children[i];
                button.BorderColor = TintColor;
                button.BackgroundColor = i == SelectedSegment ? TintColor : Color.White;
                button.TextColor = i == SelectedSegment ? Color.White : TintColor;
            }
        }

        void Select(int segment)
        {
            PreviousSelectedSegment = SelectedSegment;
            SelectedSegment = segment;
            SetSelectedSegmentManual();
        }

        void OnSegmentTapped(int segment)
        {
            if (segment == SelectedSegment)
                return;

            Select(segment);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void BuildSegments()
        {
            _segments.Children.Clear();
            _segments.ColumnDefinitions.Clear();
            for (int i = 0; i < Children.Count; i++)
            {
                var segment = i;
                var button = new Button { Text = Children[i].Text, BorderWidth = 1, CornerRadius = 0 };
                button.Clicked += (sender, e) => OnSegmentTapped(segment);
                _segments.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                _segments.Children.Add(button, i, 0);
            }
            SetSelectedSegmentManual();
        }
    }
}
