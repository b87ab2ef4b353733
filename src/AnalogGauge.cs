/*
 * Draws a round dial gauge whose needle shows an integer Value clamped into [MinValue, MaxValue],
 * with its looks and geometry exposed as dependency properties. Changes to size, Center, Radius,
 * StartAngle, Sweep, BezelThickness or NeedleBaseRadius all lead to UpdateArcPoints. That method
 * recomputes the scale arc, its path text, the scale labels, the needle tip and the Ranges from
 * the shared CenterPoint and Radius. The needle follows PrivateValue rather than Value. When the
 * response timer is off, Value is copied into PrivateValue directly; otherwise a 100 ms timer
 * feeds a moving average of recent Values into it on the dispatcher thread. Scale, captions and
 * range definitions are attached as logical children, and changes to Scale or any range definition
 * relabel the scale or rebuild Ranges.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    public partial class AnalogGauge : UserControl
    {
        /// <summary>
        /// Center is only a requested center: OnCenterChanged copies it into CenterPoint when both
        /// coordinates are positive, and CenterPoint is what all geometry uses.
        /// </summary>
        public static DependencyProperty CenterProperty = DependencyProperty.Register(nameof(Center), typeof(Point), typeof(AnalogGauge), new PropertyMetadata(OnCenterChanged));
        private static readonly DependencyProperty NeedleEndPointProperty = DependencyProperty.Register("NeedleEndPoint", typeof(Point), typeof(AnalogGauge), null);
        /// <summary>
        /// Holds the scale arc as path markup text, rebuilt in UpdateArcPoints whenever geometry
        /// changes.
        /// </summary>
        private static readonly DependencyProperty ScaleDataProperty = DependencyProperty.Register("ScaleData", typeof(string), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleBeginProperty = DependencyProperty.Register("ScaleBegin", typeof(Point), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleBeginOuterProperty = DependencyProperty.Register("ScaleBeginOuter", typeof(Point), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleEndProperty = DependencyProperty.Register("ScaleEnd", typeof(Point), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleEndOuterProperty = DependencyProperty.Register("ScaleEndOuter", typeof(Point), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleBackgroundThicknessProperty = DependencyProperty.Register("ScaleBackgroundThickness", typeof(int), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleBackgroundSizeProperty = DependencyProperty.Register("ScaleBackgroundSize", typeof(Size), typeof(AnalogGauge), null);
        private static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(Scale), typeof(AnalogGauge), new PropertyMetadata(OnScaleChanged));
        private static readonly DependencyProperty RangesProperty = DependencyProperty.Register("Ranges", typeof(ObservableCollection<Range>), typeof(AnalogGauge), null);
        /// <summary>
        /// The value the needle actually shows; it trails Value while the response timer is
        /// running.
        /// </summary>
        private static readonly DependencyProperty PrivateValueProperty = DependencyProperty.Register("PrivateValue", typeof(double), typeof(AnalogGauge), new PropertyMetadata(OnPrivateValueChanged));
        /// <summary>
        /// Response sets how many timer samples are averaged (Response / 5). Its default of 100
        /// does not run OnResponseChanged, so the timer stays off until Response is assigned.
        /// </summary>
        private static readonly DependencyProperty ResponseProperty = DependencyProperty.Register("Response", typeof(int), typeof(AnalogGauge), new PropertyMetadata(100, OnResponseChanged));
        /// <summary>
        /// Value defaults to 50 and passes through OnCoerceValue on every set, so it always lies
        /// between MinValue and MaxValue.
        /// </summary>
        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(AnalogGauge), new PropertyMetadata(50, OnValueChanged, OnCoerceValue));
        private static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(int), typeof(AnalogGauge), new PropertyMetadata(100, OnMaxValueChanged, OnCoerceMaxValue));
        private static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(int), typeof(AnalogGauge), new PropertyMetadata(0, OnMinValueChanged, OnCoerceMinValue));
        private static readonly DependencyProperty ScaleBackgroundProperty = DependencyProperty.Register("ScaleBackground", typeof(Brush), typeof(AnalogGauge));
        private static readonly DependencyProperty BezelThicknessProperty = DependencyProperty.Register("BezelThickness", typeof(int), typeof(AnalogGauge), new PropertyMetadata(BezelThicknessChangedCallback));
        private static readonly DependencyProperty BaseBackgroundProperty = DependencyProperty.Register("BaseBackground", typeof(Brush), typeof(AnalogGauge));
        private static readonly DependencyProperty BezelBackgroundProperty = DependencyProperty.Register("BezelBackground", typeof(Brush), typeof(AnalogGauge));
        private static readonly DependencyProperty BezelCornerRadiusProperty = DependencyProperty.Register("BezelCornerRadius", typeof(int), typeof(AnalogGauge), new PropertyMetadata(OnBezelCornerRadiusChanged));
        private static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register("CenterPoint", typeof(Point), typeof(AnalogGauge), new PropertyMetadata(CenterPointChangedCallback));
        private static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(int), typeof(AnalogGauge), new PropertyMetadata(RadiusChangedCallback));
        private static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(int), typeof(AnalogGauge), new PropertyMetadata(StartAngleChangedCallback));
        private static readonly DependencyProperty SweepProperty = DependencyProperty.Register("Sweep", typeof(int), typeof(AnalogGauge), new PropertyMetadata(SweepChangedCallback));
        /// <summary>
        /// Stored as 0 or 1 so it can be written directly into the large-arc flag of the arc path.
        /// </summary>
        private static readonly DependencyProperty IsLargeArcProperty = DependencyProperty.Register("IsLargeArc", typeof(int), typeof(AnalogGauge), new PropertyMetadata(OnIsLargeArcChanged));
        private static readonly DependencyProperty NeedleBrushProperty = DependencyProperty.Register("NeedleBrush", typeof(Brush), typeof(AnalogGauge), new PropertyMetadata(new SolidColorBrush(Colors.Firebrick)));
        private static readonly DependencyProperty NeedleThicknessProperty = DependencyProperty.Register("NeedleThickness", typeof(int), typeof(AnalogGauge), new PropertyMetadata(5));
        private static readonly DependencyProperty NeedleRadiusProperty = DependencyProperty.Register("NeedleRadius", typeof(int), typeof(AnalogGauge), new PropertyMetadata(100, OnNeedleRadiusChanged));
        private static readonly DependencyProperty CaptionsProperty = DependencyProperty.Register("Captions", typeof(ObservableCollection<GaugeCaption>), typeof(AnalogGauge));
        private static readonly DependencyProperty RangeDefinitionsProperty = DependencyProperty.Register("RangeDefinitions", typeof(ObservableCollection<RangeDefinition>), typeof(AnalogGauge), new PropertyMetadata(OnRangeDefinitionsChanged));
        private static readonly DependencyProperty NeedleBaseProperty = DependencyProperty.Register("NeedleBase", typeof(Brush), typeof(AnalogGauge));
        private static readonly DependencyProperty NeedleBaseRadiusProperty = DependencyProperty.Register("NeedleBaseRadius", typeof(int), typeof(AnalogGauge), new FrameworkPropertyMetadata(30, OnNeedleBaseRadiusPropertyChanged));

        /// <summary>
        /// Builds the default gauge: a black scale stroke, a dark gray bezel and needle base, an
        /// antique white face and a 270 degree sweep. Values such as Radius and CenterPoint are
        /// taken from Width and Height as they stand at construction.
        /// </summary>
        public AnalogGauge()
        {
            this.InitializeComponent();

            // Bindings declared inside _grid resolve against this gauge's own properties.
            this._grid.DataContext = this;

            // Scale must exist before any geometry property is set. Every geometry callback
            // reaches UpdateScale, which dereferences Scale without a null check.
            Scale = new Scale
            {
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 2,
            };

            Scale.PropertyChanged += ScalePropertyChanged;
            // Keeps the scale radius 3 units inside half the width, e.g. width 200 gives 100 - 3 =
            // 97.
            Scale.Radius = (int)Width / 2 - 3;
            this.AddLogicalChild(Scale);

            this.BaseBackground = new SolidColorBrush(Colors.Black);
            this.BezelThickness = 3;
            this.Radius = (int)Width / 2;
            this.CenterPoint = new Point(Width / 2, Height / 2);
            this.Center = new Point(0, 0);
            // With 225 and 270 the scale runs clockwise from 225 degrees (lower left) to 225 - 270
            // = -45 degrees (lower right), leaving the bottom 90 degrees open.
            this.StartAngle = 225;
            this.Sweep = 270;
            this.BezelBackground = new SolidColorBrush(Colors.DarkGray);
            // Setting BezelCornerRadius equal to Radius at construction gives fully rounded
            // corners for the initial size.
            this.BezelCornerRadius = this.Radius;
            this.NeedleBaseRadius = 30;
            this.NeedleBase = new SolidColorBrush(Colors.DarkGray);
            this.ScaleBackground = new SolidColorBrush(Colors.AntiqueWhite);

            this.Captions = new ObservableCollection<GaugeCaption>();
            this.Captions.CollectionChanged += CaptionsCollectionChanged;

            this.RangeDefinitions = new ObservableCollection<RangeDefinition>();
            this.RangeDefinitions.CollectionChanged += RangeDefinitionsCollectionChanged;

            // Ranges is assigned only after RangeDefinitions exists. Until then UpdateRanges sees
            // null and skips the rebuild, so the earlier geometry callbacks never read
            // RangeDefinitions.
            this.Ranges = new ObservableCollection<Range>();
            // The outer endpoints use Scale.Radius, while ScaleBegin and ScaleEnd use Radius / 2.
            this.ScaleBeginOuter = GetCoordinate(this.CenterPoint, this.Scale.Radius, this.StartAngle);
            this.ScaleEndOuter = GetCoordinate(this.CenterPoint, this.Scale.Radius, this.StartAngle - this.Sweep);

            // The timer only starts once Response is set to a nonzero value.
            this._timer.Elapsed += TimerElapsed;
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double PrivateValue
        {
            get { return (double)GetValue(PrivateValueProperty); }
            set { SetValue(PrivateValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public int MinValue
        {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public Brush ScaleBackground
        {
            get { return (Brush)GetValue(ScaleBackgroundProperty); }
            set { SetValue(ScaleBackgroundProperty, value); }
        }

        public int BezelThickness
        {
            get { return (int)GetValue(BezelThicknessProperty); }
            set { SetValue(BezelThicknessProperty, value); }
        }

        public Brush BaseBackground
        {
            get { return (Brush)GetValue(BaseBackgroundProperty); }
            set { SetValue(BaseBackgroundProperty, value); }
        }

        public Brush BezelBackground
        {
            get { return (Brush)GetValue(BezelBackgroundProperty); }
            set { SetValue(BezelBackgroundProperty, value); }
        }

        public int BezelCornerRadius
        {
            get { return (int)GetValue(BezelCornerRadiusProperty); }
            set { SetValue(BezelCornerRadiusProperty, value); }
        }

        public Point CenterPoint
        {
            get { return (Point)GetValue(CenterPointProperty); }
            set { SetValue(CenterPointProperty, value); }
        }

        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        /// <summary>
        /// A Center with both coordinates above zero becomes CenterPoint. Anything else, including
        /// the default (0,0), falls back to the middle of the control, e.g. 200 x 160 gives (100,
        /// 80).
        /// </summary>
        static void OnCenterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            var center = (Point)e.NewValue;
            if (center.X > 0 && center.Y > 0)
            {
                gauge.CenterPoint = center;
            }
            else
            {
                gauge.CenterPoint = new Point(gauge.Width / 2, gauge.Height / 2);
            }
        }

        public int StartAngle
        {
            get { return (int)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public int Sweep
        {
            get { return (int)GetValue(SweepProperty); }
            set { SetValue(SweepProperty, value); }
        }

        public Brush NeedleBrush
        {
            get { return (Brush)GetValue(NeedleBrushProperty); }
            set { SetValue(NeedleBrushProperty, value); }
        }

        public int NeedleThickness
        {
            get { return (int)GetValue(NeedleThicknessProperty); }
            set { SetValue(NeedleThicknessProperty, value); }
        }

        public int NeedleRadius
        {
            get { return (int)GetValue(NeedleRadiusProperty); }
            set { SetValue(NeedleRadiusProperty, value); }
        }

        public ObservableCollection<GaugeCaption> Captions
        {
            get { return (ObservableCollection<GaugeCaption>)GetValue(CaptionsProperty); }
            set { SetValue(CaptionsProperty, value); }
        }

        public ObservableCollection<RangeDefinition> RangeDefinitions
        {
            get { return (ObservableCollection<RangeDefinition>)GetValue(RangeDefinitionsProperty); }
            set { SetValue(RangeDefinitionsProperty, value); }
        }

        public Brush NeedleBase
        {
            get { return (Brush)GetValue(NeedleBaseProperty); }
            set { SetValue(NeedleBaseProperty, value); }
        }

        public int NeedleBaseRadius
        {
            get { return (int)GetValue(NeedleBaseRadiusProperty); }
            set { SetValue(NeedleBaseRadiusProperty, value); }
        }

        public int ScaleBackgroundThickness
        {
            get { return (int)GetValue(ScaleBackgroundThicknessProperty); }
            set { SetValue(ScaleBackgroundThicknessProperty, value); }
        }

        public Scale Scale
        {
            get { return (Scale)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// Keeps Radius and CenterPoint in step with the control size. This is skipped until Scale
        /// is assigned, because UpdateArcPoints needs it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (this.Scale != null)
            {
                if (e.Property.Name == "Width")
                {
                    double newWidth = (double)e.NewValue;
                    // The smaller side sets the radius, so the dial fits the control. E.g. width
                    // 300 and height 200 give Math.Min = 200 and Radius = 100.
                    this.Radius = (int)Math.Min(newWidth, this.Height) / 2;
                    if (this.Center.X > 0 && this.Center.Y > 0)
                    {
                        this.CenterPoint = this.Center;
                    }
                    else
                    {
                        this.CenterPoint = new Point(newWidth / 2, this.Height / 2);
                    }

                    UpdateArcPoints(this);
                }

                if (e.Property.Name == "Height")
                {
                    // Same steps as the Width branch, mirrored for Height.
                    double newHeight = (double)e.NewValue;
                    this.Radius = (int)Math.Min(this.Width, newHeight) / 2;
                    if (this.Center.X > 0 && this.Center.Y > 0)
                    {
                        this.CenterPoint = this.Center;
                    }
                    else
                    {
                        this.CenterPoint = new Point(this.Width / 2, newHeight / 2);
                    }

                    UpdateArcPoints(this);
                }
            }
        }

        /// <summary>
        /// Left empty because both places in this class that set PrivateValue call UpdateNeedleEnd
        /// right after.
        /// </summary>
        static void OnPrivateValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public int Response
        {
            get { return (int)GetValue(ResponseProperty); }
            set { SetValue(ResponseProperty, value); }
        }

        /// <summary>
        /// A Response of 0 stops averaging: OnValueChanged then sees the timer disabled and moves
        /// the needle straight to Value.
        /// </summary>
        static void OnResponseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            int value = (int)e.NewValue;
            if (value == 0)
            {
                gauge._timer.Enabled = false;
            }
            else
            {
                // The tick interval is fixed at 100 ms whatever Response is; Response only sets
                // the length of the sample window in TimerElapsed.
                gauge._timer.Interval = 100;
                gauge._timer.Enabled = true;
            }
        }

        /// <summary>
        /// Clamps against MaxValue first and then MinValue, e.g. with limits 0 and 100, a value of
        /// 150 becomes 100 and -5 becomes 0.
        /// </summary>
        static object OnCoerceValue(DependencyObject d, object value)
        {
            var gauge = (AnalogGauge)d;
            int val = (int)value;
            if (val > gauge.MaxValue)
            {
                val = gauge.MaxValue;
            }

            if (val < gauge.MinValue)
            {
                val = gauge.MinValue;
            }

            return val;
        }

        /// <summary>
        /// Re-coerces MinValue and Value so both stay inside the new limit, then redraws the needle
        /// and relabels the scale for the new span.
        /// </summary>
        static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            gauge.CoerceValue(MinValueProperty);
            gauge.CoerceValue(ValueProperty);
            UpdateNeedleEnd(gauge);
            gauge.Scale.UpdateLabels(gauge.CenterPoint, gauge.StartAngle, gauge.Sweep, gauge.MinValue, gauge.MaxValue);
        }

        /// <summary>
        /// Keeps MaxValue from dropping below MinValue, e.g. with MinValue 10, setting MaxValue to
        /// 5 stores 10.
        /// </summary>
        static object OnCoerceMaxValue(DependencyObject d, object value)
        {
            var gauge = (AnalogGauge)d;
            int val = (int)value;
            if (val < gauge.MinValue)
            {
                val = gauge.MinValue;
            }

            return val;
        }

        /// <summary>
        /// Mirror of OnMaxValueChanged: re-coerces MaxValue and Value against the new lower limit,
        /// then redraws the needle and labels.
        /// </summary>
        static void OnMinValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            gauge.CoerceValue(MaxValueProperty);
            gauge.CoerceValue(ValueProperty);
            UpdateNeedleEnd(gauge);
            gauge.Scale.UpdateLabels(gauge.CenterPoint, gauge.StartAngle, gauge.Sweep, gauge.MinValue, gauge.MaxValue);
        }

        /// <summary>
        /// Keeps MinValue from rising above MaxValue, e.g. with MaxValue 100, setting MinValue to
        /// 120 stores 100.
        /// </summary>
        static object OnCoerceMinValue(DependencyObject d, object value)
        {
            var gauge = (AnalogGauge)d;
            int val = (int)value;
            if (val > gauge.MaxValue)
            {
                val = gauge.MaxValue;
            }

            return val;
        }

        /// <summary>
        /// BezelThickness feeds ScaleBackgroundThickness, so the whole arc geometry is recomputed.
        /// </summary>
        static void BezelThicknessChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            UpdateArcPoints(gauge);
        }

        static void OnBezelCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// CenterPoint is the origin for every computed point, so the arc, needle and ranges are
        /// all recomputed.
        /// </summary>
        static void CenterPointChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            UpdateArcPoints(gauge);
        }

        /// <summary>
        /// Radius drives the arc size, its stroke thickness and the range geometry.
        /// </summary>
        static void RadiusChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;

            UpdateArcPoints(gauge);
        }

        /// <summary>
        /// StartAngle moves both arc endpoints, the needle mapping and the labels.
        /// </summary>
        static void StartAngleChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            UpdateArcPoints(gauge);
        }

        /// <summary>
        /// IsLargeArc must be updated before UpdateArcPoints builds the path text. An arc over 180
        /// degrees needs the large-arc flag, e.g. the default 270 sets it to 1.
        /// </summary>
        static void SweepChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;

            gauge.IsLargeArc = gauge.Sweep > 180 ? 1 : 0;
            UpdateArcPoints(gauge);
        }

        static void OnIsLargeArcChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Moves the collection-changed handler from the old collection to the new one, so edits to
        /// a replaced collection no longer rebuild ranges.
        /// </summary>
        static void OnRangeDefinitionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            if (e.OldValue != null)
            {
                var oldValue = (ObservableCollection<RangeDefinition>)e.OldValue;
                oldValue.CollectionChanged -= gauge.RangeDefinitionsCollectionChanged;
            }

            gauge.RangeDefinitions.CollectionChanged += gauge.RangeDefinitionsCollectionChanged;
        }

        /// <summary>
        /// Only the needle tip depends on NeedleRadius, so only UpdateNeedleEnd is rerun.
        /// </summary>
        static void OnNeedleRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;

            UpdateNeedleEnd(gauge);
        }

        static void OnNeedleBaseRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            UpdateArcPoints(gauge);
        }

        /// <summary>
        /// Converts a polar position in degrees, measured counterclockwise from the positive X
        /// axis, to screen coordinates. Y is subtracted because screen Y grows downward. E.g.
        /// center (100,100), radius 50 and angle 90 give (100, 50), straight above the center.
        /// </summary>
        static Point GetCoordinate(Point center, int radius, double angle)
        {
            double alpha = Math.PI * angle / 180;
            return new Point(center.X + radius * (float)Math.Cos(alpha),
                             center.Y - radius * (float)Math.Sin(alpha));
        }

        /// <summary>
        /// Once loaded, Radius is recomputed from Width alone, e.g. 250 gives 125. Setting it runs
        /// RadiusChangedCallback and so UpdateArcPoints, and then a new render pass is requested.
        /// </summary>
        void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            this.Radius = (int)Width / 2;
            this.InvalidateVisual();
        }

        /// <summary>
        /// The central geometry refresh, which every size and angle change leads to. E.g.
        /// CenterPoint (100,100), Radius 100, StartAngle 225 and Sweep 270 put ScaleBegin at about
        /// (64.6, 135.4) and ScaleEnd at about (135.4, 135.4), on a circle of radius 50.
        /// </summary>
        static void UpdateArcPoints(AnalogGauge gauge)
        {
            gauge.ScaleBegin = GetCoordinate(gauge.CenterPoint, gauge.Radius / 2, gauge.StartAngle);
            gauge.ScaleEnd = GetCoordinate(gauge.CenterPoint, gauge.Radius / 2, gauge.StartAngle - gauge.Sweep);
            // E.g. Radius 100 and BezelThickness 3 give a thickness of 100 - 6 = 94.
            gauge.ScaleBackgroundThickness = gauge.Radius - gauge.BezelThickness * 2;
            // UpdateScale runs before the path is built, so the labels and outer endpoints use the
            // same CenterPoint and angles.
            UpdateScale(gauge);
            gauge.ScaleBackgroundSize = new Size(gauge.Radius / 2, gauge.Radius / 2);
            // Builds an SVG-style move-then-arc path: move to ScaleBegin, then draw an elliptical
            // arc with radii ScaleBackgroundSize, rotation 0, the large-arc flag and sweep flag 1
            // (clockwise) to ScaleEnd. InvariantCulture makes the points and size format as "x,y"
            // with a dot for decimals, whatever the user's culture.
            gauge.ScaleData = string.Format(CultureInfo.InvariantCulture, "M {0} A {1} 0 {2} 1 {3}", gauge.ScaleBegin, gauge.ScaleBackgroundSize, gauge.IsLargeArc, gauge.ScaleEnd);
            UpdateNeedleEnd(gauge);
            UpdateRanges(gauge);
        }

        static void UpdateNeedleEnd(AnalogGauge gauge)
        {
            // PrivateValue is mapped linearly from [MinValue, MaxValue] onto StartAngle down to
            // StartAngle - Sweep, and the fraction of Sweep is truncated to whole degrees. E.g.
            // Min 0, Max 100, Start 225, Sweep 270 and value 50 give 225 - 135 = 90, so the needle
            // points straight up. Equal limits count as a span of 1, so the needle rests at
            // StartAngle.
            double angle = gauge.StartAngle - (int)(((gauge.PrivateValue - gauge.MinValue) / Math.Max(1, gauge.MaxValue - gauge.MinValue)) * gauge.Sweep);
            // The tip sits NeedleRadius from CenterPoint, independent of the gauge Radius.
            gauge.NeedleEndPoint = GetCoordinate(gauge.CenterPoint, gauge.NeedleRadius, angle);
        }

        /// <summary>
        /// Rebuilds every Range from scratch, using the same center, angles, radius (Radius / 2)
        /// and arc size as the scale arc. The old collection is cleared and then replaced by a new
        /// one, so anything bound to Ranges sees the new set.
        /// </summary>
        static void UpdateRanges(AnalogGauge gauge)
        {
            if (gauge.Ranges != null)
            {
                gauge.Ranges.Clear();
                var defs = gauge.RangeDefinitions.ToList();
                var ranges = defs.ConvertAll(def => new Range(def,
                                                    gauge.CenterPoint,
                                                    gauge.StartAngle,
                                                    gauge.Sweep,
                                                    gauge.Radius / 2,
                                                    gauge.ScaleBackgroundSize));
                gauge.Ranges = new ObservableCollection<Range>(ranges);
            }
        }

        /// <summary>
        /// Any property change on Scale recomputes its outer endpoints and labels.
        /// </summary>
        void ScalePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateScale(this);
        }

        /// <summary>
        /// Only Add and Remove adjust logical children, which lets captions take part in the
        /// logical tree for resource and binding lookup. Other actions, such as Reset, leave the
        /// children as they are.
        /// </summary>
        void CaptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GaugeCaption caption in e.NewItems)
                {
                    this.AddLogicalChild(caption);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GaugeCaption caption in e.OldItems)
                {
                    this.RemoveLogicalChild(caption);
                }
            }
        }

        /// <summary>
        /// Each added definition is watched for property changes and joins the logical tree;
        /// removed ones are unhooked. Ranges are rebuilt after every action, including actions not
        /// handled above.
        /// </summary>
        void RangeDefinitionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (RangeDefinition def in e.NewItems)
                {
                    def.PropertyChanged += DefPropertyChanged;
                    this.AddLogicalChild(def);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (RangeDefinition def in e.OldItems)
                {
                    def.PropertyChanged -= DefPropertyChanged;
                    this.RemoveLogicalChild(def);
                }
            }

            UpdateRanges(this);
        }

        /// <summary>
        /// An edit to any single range definition rebuilds all ranges.
        /// </summary>
        void DefPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateRanges(this);
        }

        /// <summary>
        /// MaxValue and MinValue are re-coerced as well. While the timer runs, the needle is left
        /// for TimerElapsed to move through the average; otherwise it jumps straight to the new
        /// Value.
        /// </summary>
        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (AnalogGauge)d;
            gauge.CoerceValue(MaxValueProperty);
            gauge.CoerceValue(MinValueProperty);
            if (!gauge._timer.Enabled)
            {
                gauge.PrivateValue = gauge.Value;
                UpdateNeedleEnd(gauge);
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why TimerElapsed
        /// posts its work to the Dispatcher.
        /// </summary>
        System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Recent Value samples; their mean becomes PrivateValue on each tick.
        /// </summary>
        readonly ConcurrentQueue<double> _queue = new ConcurrentQueue<double>();

        /// <summary>
        /// The computed geometry below is stored in private dependency properties and written only
        /// by the update methods in this class.
        /// </summary>
        Point NeedleEndPoint
        {
            get { return (Point)GetValue(NeedleEndPointProperty); }
            set { SetValue(NeedleEndPointProperty, value); }
        }

        string ScaleData
        {
            get { return (string)GetValue(ScaleDataProperty); }
            set { SetValue(ScaleDataProperty, value); }
        }

        Point ScaleEnd
        {
            get { return (Point)GetValue(ScaleEndProperty); }
            set { SetValue(ScaleEndProperty, value); }
        }

        Point ScaleEndOuter
        {
            get { return (Point)GetValue(ScaleEndOuterProperty); }
            set { SetValue(ScaleEndOuterProperty, value); }
        }

        Size ScaleBackgroundSize
        {
            get { return (Size)GetValue(ScaleBackgroundSizeProperty); }
            set { SetValue(ScaleBackgroundSizeProperty, value); }
        }

        ObservableCollection<Range> Ranges
        {
            get { return (ObservableCollection<Range>)GetValue(RangesProperty); }
            set { SetValue(RangesProperty, value); }
        }

        Point ScaleBegin
        {
            get { return (Point)GetValue(ScaleBeginProperty); }
            set { SetValue(ScaleBeginProperty, value); }
        }

        Point ScaleBeginOuter
        {
            get { return (Point)GetValue(ScaleBeginOuterProperty); }
            set { SetValue(ScaleBeginOuterProperty, value); }
        }

        int IsLargeArc
        {
            get { return (int)GetValue(IsLargeArcProperty); }
            set { SetValue(IsLargeArcProperty, value); }
        }

        int Radius
        {
            get { return (int)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Unhooks and detaches the previous Scale before hooking and attaching the new one, then
        /// places the new scale's endpoints and labels.
        /// </summary>
        static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnalogGauge gauge = (AnalogGauge)d;

            Scale old = (Scale)e.OldValue;
            if (old != null)
            {
                old.PropertyChanged -= gauge.ScalePropertyChanged;
                gauge.RemoveLogicalChild(old);
            }

            Scale scale = (Scale)e.NewValue;
            scale.PropertyChanged += gauge.ScalePropertyChanged;
            gauge.AddLogicalChild(scale);

            UpdateScale(gauge);
        }

        /// <summary>
        /// Places the outer scale endpoints on the Scale's own radius and relabels it with the
        /// current angles and limits.
        /// </summary>
        static void UpdateScale(AnalogGauge gauge)
        {
            gauge.ScaleBeginOuter = GetCoordinate(gauge.CenterPoint, gauge.Scale.Radius, gauge.StartAngle);
            gauge.ScaleEndOuter = GetCoordinate(gauge.CenterPoint, gauge.Scale.Radius, gauge.StartAngle - gauge.Sweep);
            gauge.Scale.UpdateLabels(gauge.CenterPoint, gauge.StartAngle, gauge.Sweep, gauge.MinValue, gauge.MaxValue);
        }

        /// <summary>
        /// Runs every 100 ms while Response is nonzero. The work is posted to the UI thread because
        /// Value, Response and PrivateValue are dependency properties bound to this control's
        /// thread.
        /// </summary>
        void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Samples the current (already clamped) Value once per tick.
                    _queue.Enqueue(Value);
                    // Caps the window at Response / 5 samples, e.g. Response 100 keeps 20 samples,
                    // about 2 seconds of history at 100 ms per tick. Only one sample is dropped
                    // per tick, so after Response is lowered the window shrinks by one sample each
                    // tick.
                    if (_queue.Count > Response / 5)
                    {
                        double val;
                        _queue.TryDequeue(out val);
                    }

                    if (_queue.Count > 0)
                    {
                        // The needle shows the mean of the window, so a jump in Value is eased in
                        // over the window length.
                        this.PrivateValue = _queue.Average();

                        AnalogGauge.UpdateNeedleEnd(this);
                    }
                }));
        }
    }
}
