/*
 * Builds and draws the tick marks and numeric labels of a circular gauge scale. A caller passes
 * centre, start angle, sweep and value range to UpdateLabels, which puts one label per major step
 * on the TextRadius circle and then calls UpdateTicks to rebuild major and minor tick lines on the
 * Radius circle. UpdateTicks ends with InvalidateVisual, and OnRender draws whatever the two
 * collections hold. Settings are dependency properties; several of their callbacks re-raise the
 * class's own PropertyChanged under the property's name, while Stroke and StrokeThickness changes
 * are pushed into existing ticks. ScaleLabel and ScaleTick carry the per-item data.
 */
namespace System.Windows.Controls
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    public class Scale : FrameworkElement
    {
        private Point _begin;
        private Point _end;
        private Size _size;

        public Scale()
        {
            this.MajorTickSize = 10;
            // MajorTick is set before MinorTick: OnMajorTickChanged sets MinorTick to Math.Min(0,
            // 10) = 0 here, and the next line raises it to 2.
            this.MajorTick = 10;
            this.MinorTick = 2;
            // Ticks and Labels are assigned before Stroke, since OnStrokeChanged walks Ticks and
            // would meet a null collection otherwise; StrokeThickness is not set here and stays 0.
            this.Labels = new ObservableCollection<ScaleLabel>();
            this.Ticks = new ObservableCollection<ScaleTick>();
            this.Typeface = "Verdana";
            this.FontSize = 10;
            this.Stroke = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Square of side Radius, written by OnRadiusChanged and Refresh; raises Size only when the
        /// value differs.
        /// </summary>
        public Size Size
        {
            get
            {
                return this._size;
            }
            set
            {
                if (this._size != value)
                {
                    this._size = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Size"));
                }
            }
        }

        public string Typeface
        {
            get
            {
                return (string)base.GetValue(TypefaceProperty);
            }
            set
            {
                base.SetValue(TypefaceProperty, value);
            }
        }

        public int FontSize
        {
            get
            {
                return (int)base.GetValue(FontSizeProperty);
            }
            set
            {
                base.SetValue(FontSizeProperty, value);
            }
        }

        public int Radius
        {
            get
            {
                return (int)base.GetValue(RadiusProperty);
            }
            set
            {
                base.SetValue(RadiusProperty, value);
            }
        }

        public int TextRadius
        {
            get
            {
                return (int)base.GetValue(TextRadiusProperty);
            }
            set
            {
                base.SetValue(TextRadiusProperty, value);
            }
        }

        public int MajorTickSize
        {
            get
            {
                return (int)base.GetValue(MajorTickSizeProperty);
            }
            set
            {
                base.SetValue(MajorTickSizeProperty, value);
            }
        }

        public int MinorTick
        {
            get
            {
                return (int)base.GetValue(MinorTickProperty);
            }
            set
            {
                base.SetValue(MinorTickProperty, value);
            }
        }

        public int MajorTick
        {
            get
            {
                return (int)base.GetValue(MajorTickProperty);
            }
            set
            {
                base.SetValue(MajorTickProperty, value);
            }
        }

        public int StrokeThickness
        {
            get
            {
                return (int)base.GetValue(StrokeThicknessProperty);
            }
            set
            {
                base.SetValue(StrokeThicknessProperty, value);
            }
        }

        public Brush Stroke
        {
            get
            {
                return (Brush)base.GetValue(StrokeProperty);
            }
            set
            {
                base.SetValue(StrokeProperty, value);
            }
        }

        /// <summary>
        /// Start of the scale arc on the Radius circle, written by Refresh; raises Begin only on a
        /// real change.
        /// </summary>
        internal Point Begin
        {
            get
            {
                return this._begin;
            }
            set
            {
                if (this._begin != value)
                {
                    this._begin = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Begin"));
                }
            }
        }

        /// <summary>
        /// Other end of the scale arc, at startAngle - sweep, also written by Refresh.
        /// </summary>
        internal Point End
        {
            get
            {
                return this._end;
            }
            set
            {
                if (this._end != value)
                {
                    this._end = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("End"));
                }
            }
        }

        internal ObservableCollection<ScaleLabel> Labels
        {
            get
            {
                return (ObservableCollection<ScaleLabel>)base.GetValue(LabelsProperty);
            }
            set
            {
                base.SetValue(LabelsProperty, value);
            }
        }

        public ObservableCollection<ScaleTick> Ticks
        {
            get
            {
                return (ObservableCollection<ScaleTick>)base.GetValue(TicksProperty);
            }
            set
            {
                base.SetValue(TicksProperty, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private static readonly DependencyProperty TypefaceProperty = DependencyProperty.Register("Typeface", typeof(string), typeof(Scale), new PropertyMetadata(OnTypefaceChanged));

        private static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(int), typeof(Scale), new PropertyMetadata(OnFontSizeChanged));

        public static DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(int), typeof(Scale), new PropertyMetadata(OnRadiusChanged));

        public static DependencyProperty TextRadiusProperty = DependencyProperty.Register("TextRadius", typeof(int), typeof(Scale), new PropertyMetadata(OnTextRadiusChanged));

        /// <summary>
        /// A MajorTickSize change is only announced; tick lengths follow it at the next
        /// UpdateTicks.
        /// </summary>
        private static readonly DependencyProperty MajorTickSizeProperty = DependencyProperty.Register("MajorTickSize", typeof(int), typeof(Scale), new PropertyMetadata(0, OnPropertyChanged));

        private static readonly DependencyProperty MinorTickProperty = DependencyProperty.Register("MinorTick", typeof(int), typeof(Scale), new PropertyMetadata(OnMinorTickChanged));

        private static readonly DependencyProperty MajorTickProperty = DependencyProperty.Register("MajorTick", typeof(int), typeof(Scale), new PropertyMetadata(0, OnMajorTickChanged));

        private static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(int), typeof(Scale), new PropertyMetadata(OnStrokeThicknessChanged));

        private static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(Scale), new PropertyMetadata(OnStrokeChanged));

        private static readonly DependencyProperty LabelsProperty = DependencyProperty.Register("Labels", typeof(ObservableCollection<ScaleLabel>), typeof(Scale), new PropertyMetadata(OnLabelsChanged));

        /// <summary>
        /// Registered without metadata, so Ticks has no change callback and a null default; the
        /// constructor supplies the collection.
        /// </summary>
        private static readonly DependencyProperty TicksProperty = DependencyProperty.Register("Ticks", typeof(ObservableCollection<ScaleTick>), typeof(Scale), null);

        /// <summary>
        /// The Typeface and FontSize callbacks do nothing, so changing either neither raises
        /// PropertyChanged nor redraws; labels keep positions measured with the old font until
        /// UpdateLabels runs.
        /// </summary>
        private static void OnTypefaceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the radius into a square Size, e.g. Radius 80 gives 80 by 80, before Radius
            // is announced.
            Scale scale = (Scale)d;
            scale.Size = new Size((int)e.NewValue, (int)e.NewValue);
            OnPropertyChanged(d, e);
        }

        /// <summary>
        /// Shared by several callbacks: turns a dependency property change into PropertyChanged
        /// named after that property, e.g. "MinorTick".
        /// </summary>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = (Scale)d;
            scale.PropertyChanged(scale, new PropertyChangedEventArgs(e.Property.Name));
        }

        private static void OnTextRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnPropertyChanged(d, e);
        }

        private static void OnMinorTickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnPropertyChanged(d, e);
        }

        private static void OnMajorTickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = (Scale)d;
            // Keeps MinorTick no larger than the new MajorTick: MajorTick 5 with MinorTick 10 sets
            // MinorTick to 5, and that write fires OnMinorTickChanged, so "MinorTick" is raised
            // before "MajorTick".
            scale.MinorTick = Math.Min(scale.MinorTick, scale.MajorTick);
            OnPropertyChanged(d, e);
        }

        /// <summary>
        /// Gives every existing tick, minor ones included, the full thickness; UpdateTicks halves
        /// it again for minor ticks when it rebuilds them.
        /// </summary>
        private static void OnStrokeThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = (Scale)d;
            foreach (ScaleTick tick in scale.Ticks)
            {
                tick.StrokeThickness = scale.StrokeThickness;
            }

            scale.InvalidateVisual();
        }

        /// <summary>
        /// Recolours existing ticks in place; labels keep their own brush until UpdateLabels
        /// rebuilds them.
        /// </summary>
        private static void OnStrokeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Scale scale = (Scale)d;
            foreach (ScaleTick tick in scale.Ticks)
            {
                tick.Stroke = scale.Stroke;
            }

            scale.InvalidateVisual();
        }

        private static void OnLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Same mapping as in Range: degrees to a point on the circle, Y subtracted because screen
        /// Y grows downward.
        /// </summary>
        private static Point GetCoordinate(Point center, int radius, double angle)
        {
            double alpha = (Math.PI * angle) / 180.0;
            return new Point(center.X + (radius * ((float)Math.Cos(alpha))), center.Y - (radius * ((float)Math.Sin(alpha))));
        }

        public void UpdateTicks(Point center, int startAngle, int sweep, int min, int max)
        {
            // Ticks are cleared and rebuilt only when MajorTick, sweep and max are non-zero and
            // min does not exceed max; otherwise the old ticks stay.
            if (this.MajorTick != 0)
            {
                if (sweep != 0)
                {
                    if (max != 0)
                    {
                        if (min <= max)
                        {
                            // Clamping writes the dependency property, which also pulls MinorTick
                            // down through OnMajorTickChanged. Only a positive max clamps, so
                            // the step never turns negative.
                            if (max > 0 && this.MajorTick > max)
                            {
                                this.MajorTick = max;
                            }
                            this.Ticks.Clear();
                            if (this.MajorTick != 0)
                            {
                                // With a positive MajorTick, major ticks sit at each multiple
                                // strictly inside the range, so neither end gets one: min 0, max
                                // 100, MajorTick 10 gives i = 10 to 90, nine ticks, and with
                                // startAngle 225 and sweep 270 the first lies at 225 - 270 * 0.1 =
                                // 198 degrees. When min equals max the range is 0 and none is
                                // made.
                                for (int i = this.MajorTick; i < (max - min); i += this.MajorTick)
                                {
                                    double angle = startAngle - (sweep * ((double)i / (max - min)));
                                    // Each tick runs from the Radius circle (First) inward by
                                    // MajorTickSize toward the centre (Second).
                                    ScaleTick item = new ScaleTick
                                    {
                                        First = GetCoordinate(center, this.Radius, angle),
                                        Second = GetCoordinate(center, this.Radius - this.MajorTickSize, angle),
                                        Stroke = this.Stroke,
                                        StrokeThickness = this.StrokeThickness
                                    };
                                    this.Ticks.Add(item);
                                }
                                if (this.MinorTick != 0)
                                {
                                    // Minor ticks follow the same rule at every MinorTick, so they
                                    // also land on major positions (with defaults 2 and 10, j =
                                    // 10, 20, ...) and are drawn after them.
                                    for (int j = this.MinorTick; j < (max - min); j += this.MinorTick)
                                    {
                                        double angle = startAngle - (sweep * ((double)j / (max - min)));
                                        // Integer halves: MajorTickSize 10 gives length 5, 7 gives
                                        // 3, and StrokeThickness 1 gives 0.
                                        ScaleTick minorTick = new ScaleTick
                                        {
                                            First = GetCoordinate(center, this.Radius, angle),
                                            Second = GetCoordinate(center, this.Radius - (this.MajorTickSize / 2), angle),
                                            Stroke = this.Stroke,
                                            StrokeThickness = this.StrokeThickness / 2
                                        };
                                        this.Ticks.Add(minorTick);
                                    }
                                }
                            }

                            // Queues a new OnRender pass for the rebuilt ticks.
                            this.InvalidateVisual();
                        }
                    }
                }
            }
        }

        public void UpdateLabels(Point center, int startAngle, int sweep, int min, int max)
        {
            // Same guards and clamp as UpdateTicks, applied here first so the call at the end sees
            // the clamped MajorTick.
            if (this.MajorTick != 0)
            {
                if (sweep != 0)
                {
                    if (max != 0)
                    {
                        if (min <= max)
                        {
                            if (max > 0 && this.MajorTick > max)
                            {
                                this.MajorTick = max;
                            }
                            this.Labels.Clear();
                            // One label per major tick, carrying the value min + i: min 20, max
                            // 120, MajorTick 10 yields "30" to "110".
                            for (int i = this.MajorTick; i < (max - min); i += this.MajorTick)
                            {
                                // Measured with the same FormatLabel that OnRender draws with, so
                                // the offsets below match the drawn size.
                                FormattedText text = this.FormatLabel((min + i).ToString(), this.Stroke);
                                double angle = startAngle - (sweep * ((double)i / (max - min)));
                                Point p = GetCoordinate(center, this.TextRadius, angle);
                                // DrawText places text by its top-left corner, so shifting by half
                                // the width and height centres the label on the TextRadius point.
                                p.X -= text.WidthIncludingTrailingWhitespace / 2.0;
                                p.Y -= text.Height / 2.0;
                                ScaleLabel item = new ScaleLabel
                                {
                                    Location = p,
                                    Text = (min + i).ToString(),
                                    Stroke = this.Stroke
                                };
                                this.Labels.Add(item);
                            }
                            // Rebuilds the ticks with the same arguments, so one UpdateLabels call
                            // refreshes both collections and gets the redraw from UpdateTicks.
                            this.UpdateTicks(center, startAngle, sweep, min, max);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws every tick as a line from First to Second, and every label's text at its
        /// Location, in the coordinates of the gauge that holds the scale.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A new Pen per tick lets each line keep its own brush and thickness.
            foreach (ScaleTick tick in this.Ticks)
            {
                drawingContext.DrawLine(new Pen(tick.Stroke, tick.StrokeThickness), tick.First, tick.Second);
            }

            // Labels are drawn after ticks, so text lies over any line it crosses.
            foreach (ScaleLabel label in this.Labels)
            {
                drawingContext.DrawText(this.FormatLabel(label.Text, label.Stroke), label.Location);
            }

            base.OnRender(drawingContext);
        }

        /// <summary>
        /// The label text in the scale's Typeface and FontSize, as UpdateLabels measures it and
        /// OnRender draws it.
        /// </summary>
        private FormattedText FormatLabel(string text, Brush stroke)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(this.Typeface), this.FontSize, stroke);
        }

        /// <summary>
        /// Recomputes only Size and the two arc end points, not ticks or labels: centre (100,100),
        /// Radius 80, startAngle 225 and sweep 270 put Begin near (43.4,156.6) and End, at -45
        /// degrees, near (156.6,156.6).
        /// </summary>
        public void Refresh(Point center, int startAngle, int sweep, int min, int max)
        {
            this.Size = new Size(this.Radius, this.Radius);
            this.Begin = GetCoordinate(center, this.Radius, startAngle);
            this.End = GetCoordinate(center, this.Radius, startAngle - sweep);
        }
    }

    /// <summary>
    /// One label's text, top-left Location and brush, built by UpdateLabels; each setter announces
    /// its own property.
    /// </summary>
    internal class ScaleLabel : INotifyPropertyChanged
    {
        private Point _location = new Point(0.0, 0.0);
        private Brush _stroke;
        private string _text = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Text"));
            }
        }

        public Point Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Location"));
            }
        }

        public Brush Stroke
        {
            get
            {
                return this._stroke;
            }
            set
            {
                this._stroke = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Stroke"));
            }
        }
    }

    /// <summary>
    /// One tick line from First on the Radius circle to Second nearer the centre; only Stroke and
    /// StrokeThickness announce changes, First and Second do not.
    /// </summary>
    public class ScaleTick : INotifyPropertyChanged
    {
        private Brush _stroke;
        private int _strokeThickness;

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public Point First { get; set; }

        public Point Second { get; set; }

        public Brush Stroke
        {
            get
            {
                return this._stroke;
            }
            set
            {
                this._stroke = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Stroke"));
            }
        }

        public int StrokeThickness
        {
            get
            {
                return this._strokeThickness;
            }
            set
            {
                this._strokeThickness = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("StrokeThickness"));
            }
        }
    }
}
