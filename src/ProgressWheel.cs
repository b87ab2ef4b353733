using System;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows.Controls
{
    /// <summary>
    /// Represents a progress indicator that shows progress by using a spinning wheel.
    /// </summary>
    public partial class ProgressWheel : UserControl
    {
        #region Constants

        /// <summary>
        /// Number of degrees in a circle
        /// </summary>
        private const double NumberOfDegreesInCircle = 360;

        /// <summary>
        /// Number of degrees to cover half circle
        /// </summary>
        private const double NumberOfDegreesInHalfCircle = 180.0;

        /// <summary>
        /// Default inner circle radius
        /// </summary>
        private const int DefaultInnerCircleRadius = 8;

        /// <summary>
        /// Default outer circle radius
        /// </summary>
        private const int DefaultOuterCircleRadius = 10;

        /// <summary>
        /// Default number of spoke
        /// </summary>
        private const int DefaultNumberOfSpoke = 10;

        /// <summary>
        /// Default spoke thickness
        /// </summary>
        private const int DefaultSpokeThickness = 4;

        /// <summary>
        /// The inner circle radius for styles that mimic Mac OSX
        /// </summary>
        private const int MacOsxInnerCircleRadius = 5;

        /// <summary>
        /// The outer circle radius for styles that mimic Mac OSX
        /// </summary>
        private const int MacOsxOuterCircleRadius = 11;

        /// <summary>
        /// Number of spoke for styles that mimic Mac OSX
        /// </summary>
        private const int MacOsxNumberOfSpoke = 12;

        /// <summary>
        /// Spoke thickness for styles that mimic Mac OSX
        /// </summary>
        private const int MacOsxSpokeThickness = 2;

        /// <summary>
        /// The inner circle radius for styles that mimic Firefox
        /// </summary>
        private const int FireFoxInnerCircleRadius = 6;

        /// <summary>
        /// The outer circle radius for styles that mimic Firefox
        /// </summary>
        private const int FireFoxOuterCircleRadius = 7;

        /// <summary>
        /// Number of spoke for styles that mimic Firefox
        /// </summary>
        private const int FireFoxNumberOfSpoke = 9;

        /// <summary>
        /// Spoke thickness for styles that mimic Firefox
        /// </summary>
        private const int FireFoxSpokeThickness = 4;

        /// <summary>
        /// The inner circle radius for styles that mimic ie7
        /// </summary>
        private const int Ie7InnerCircleRadius = 8;

        /// <summary>
        /// The outer circle radius for styles that mimic ie7
        /// </summary>
        private const int Ie7OuterCircleRadius = 9;

        /// <summary>
        /// Number of spoke for styles that mimic ie7
        /// </summary>
        private const int Ie7NumberOfSpoke = 24;

        /// <summary>
        /// Spoke thickness for styles that mimic ie7
        /// </summary>
        private const int Ie7SpokeThickness = 4;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Default spoke color
        /// </summary>
        private readonly Color _defaultColor = Colors.DarkGray;

        /// <summary>
        /// Timer that will be used to make the spoke spins.
        /// </summary>
        private readonly System.Timers.Timer _timer;

        /// <summary>
        /// Angular position of each spoke.
        /// </summary>
        private double[] _angles;

        /// <summary>
        /// Center point of the progress wheel
        /// </summary>
        private Point _centerPoint;

        /// <summary>
        /// Color applied to the spoke.
        /// </summary>
        private Color _color;

        /// <summary>
        /// Color spectrum of the spoke
        /// </summary>
        private Color[] _colors;

        /// <summary>
        /// Radius of the inner circle.
        /// </summary>
        private int _innerCircleRadius;

        /// <summary>
        /// Indicates timer is Active or Not.
        /// </summary>
        private bool _isTimerActive;

        /// <summary>
        /// How many lines to draw.
        /// </summary>
        private int _numberOfSpoke;

        /// <summary>
        /// Radius of the outer circle.
        /// </summary>
        private int _outerCircleRadius;

        /// <summary>
        /// Handles the progress value
        /// </summary>
        private int _progressValue;

        /// <summary>
        /// Thickness of the spokes
        /// </summary>
        private int _spokeThickness;

        /// <summary>
        /// Track the current style.
        /// Most of the time, the programmer won't know or care when looking at this, 
        /// but it helps us synchronize the ~properties.
        /// </summary>
        private StylePresets _stylePreset;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressWheel"/> class.
        /// </summary>
        public ProgressWheel()
        {
            // Order matters here. The palette and angles are built from the NumberSpokes default
            // of 10 before the fields below are set. ActiveTimer runs while Active is still false,
            // so the timer starts stopped and every spoke gets the plain colour.
            _color = _defaultColor;
            GenerateColorsPallet();

            GetSpokesAngles();
            // ActualWidth and ActualHeight are 0 before the first layout, so the centre is (0, -1)
            // until SizeChanged recomputes it.
            GetControlCenterPoint();

            _timer = new System.Timers.Timer(RotationSpeed);
            // Elapsed is raised on a thread-pool thread, not the UI thread, so TimerElapsed has to
            // send any UI work through the Dispatcher.
            _timer.Elapsed += TimerElapsed;
            // _isTimerActive is still false here, so this stops the timer and leaves
            // _progressValue at 0.
            ActiveTimer();

            SizeChanged += ProgressWheelSizeChanged;
            // The timer stops while the control is out of a window and starts again, if Active,
            // when it comes back.
            Unloaded += (sender, e) => _timer.Stop();
            Loaded += (sender, e) => ActiveTimer();

            // OnRender draws from these fields. The dependency properties reach them only through
            // their change callbacks, and those callbacks do not run for registered defaults.
            _innerCircleRadius = DefaultInnerCircleRadius;
            _outerCircleRadius = DefaultOuterCircleRadius;
            _numberOfSpoke = DefaultNumberOfSpoke;
            _spokeThickness = DefaultSpokeThickness;
            _stylePreset = StylePresets.MacOsx;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///  Defines the color of the spoke. DependencyProperty Color
        /// </summary>
        public static DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(ProgressWheel), new PropertyMetadata(OnColorChanged));

        [TypeConverter(typeof(ColorConverter))]
        [Category("ProgressWheel")]
        [Description("Sets the color of spoke.")]
        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        /// <summary>
        /// Defines the OuterCircleRadius. DependencyProperty OuterCircleRadius
        /// </summary>
        public static readonly DependencyProperty OuterCircleRadiusProperty =
            DependencyProperty.Register("OuterCircleRadius", typeof(int), typeof(ProgressWheel), new PropertyMetadata(DefaultOuterCircleRadius, OnOuterCircleRadiusChanged));

        /// <summary>
        /// Gets or sets the outer circle radius.
        /// </summary>
        /// <value>The outer circle radius.</value>
        [Category("ProgressWheel")]
        [Description("Gets or sets the radius of outer circle.")]
        public int OuterCircleRadius
        {
            get
            {
                return (int)GetValue(OuterCircleRadiusProperty);
            }
            set
            {
                SetValue(OuterCircleRadiusProperty, value);
            }
        }

        /// <summary>
        /// Defines the InnerCircleRadius. DependencyProperty InnerCircleRadius
        /// </summary>
        public static DependencyProperty InnerCircleRadiusProperty =
            DependencyProperty.Register("InnerCircleRadius", typeof(int), typeof(ProgressWheel), new PropertyMetadata(DefaultInnerCircleRadius, OnInnerCircleRadiusChanged));

        /// <summary>
        /// Gets or sets the inner circle radius.
        /// </summary>
        /// <value>The inner circle radius.</value>
        [Description("Gets or sets the radius of inner circle.")]
        [Category("ProgressWheel")]
        public int InnerCircleRadius
        {
            get
            {
                return (int)GetValue(InnerCircleRadiusProperty);
            }
            set
            {
                SetValue(InnerCircleRadiusProperty, value);
            }
        }

        /// <summary>
        /// Defines the NumberSpokes. DependencyProperty NumberSpokes
        /// </summary>
        public static DependencyProperty NumberSpokesProperty =
            DependencyProperty.Register("NumberSpokes", typeof(int), typeof(ProgressWheel), new PropertyMetadata(DefaultNumberOfSpoke, OnNumberSpokesChanged, OnCoerceNumberSpokes));

        /// <summary>
        /// Gets or sets the number of spokes.
        /// </summary>
        /// <value>The number of spokes.</value>
        [Category("ProgressWheel")]
        [Description("Gets or sets the number of spoke.")]
        public int NumberSpokes
        {
            get
            {
                return (int)GetValue(NumberSpokesProperty);
            }
            set
            {
                SetValue(NumberSpokesProperty, value);
            }
        }

        /// <summary>
        /// Defines the Active. DependencyProperty Active
        /// </summary>
        private static readonly DependencyProperty ActiveProperty =
            DependencyProperty.Register("Active", typeof(bool), typeof(ProgressWheel), new PropertyMetadata(OnActivePropertyChanged));

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ProgressWheel"/> is Active.
        /// </summary>
        [Category("ProgressWheel")]
        [Description("Gets or sets the number of spoke.")]
        public bool Active
        {
            get
            {
                return (bool)GetValue(ActiveProperty);
            }

            set
            {
                SetValue(ActiveProperty, value);
            }
        }

        /// <summary>
        /// Defines the SpokeThickness. DependencyProperty SpokeThickness
        /// </summary>
        public static DependencyProperty SpokeThicknessProperty =
            DependencyProperty.Register("SpokeThickness", typeof(int), typeof(ProgressWheel), new PropertyMetadata(DefaultSpokeThickness, OnSpokeThicknessChanged));

        /// <summary>
        /// Gets or sets the Spoke Thickness.
        /// </summary>
        [Description("Gets or sets the thickness of a spoke.")]
        [Category("ProgressWheel")]
        public int SpokeThickness
        {
            get
            {
                return (int)GetValue(SpokeThicknessProperty);
            }
            set
            {
                SetValue(SpokeThicknessProperty, value);
            }
        }

        /// <summary>
        /// Defines the RotationSpeed. DependencyProperty RotationSpeed
        /// </summary>
        private static readonly DependencyProperty RotationSpeedProperty =
            DependencyProperty.Register("RotationSpeed", typeof(int), typeof(ProgressWheel), new PropertyMetadata(20, OnRotationSpeedChanged));

        /// <summary>
        /// Gets or sets the rotation speed range between 10 and 500. Default is 20.
        /// </summary>
        [Category("ProgressWheel")]
        [Description("Gets or sets the rotation speed. Higher is slower.")]
        public int RotationSpeed
        {
            get
            {
                return (int)GetValue(RotationSpeedProperty);
            }
            set
            {
                SetValue(RotationSpeedProperty, value);
            }
        }

        /// <summary>
        /// Defines the StylePresets property. DependencyProperty StylePresets
        /// </summary>
        public static DependencyProperty StylePresetProperty =
            DependencyProperty.Register("StylePreset", typeof(StylePresets), typeof(ProgressWheel), new PropertyMetadata(StylePresets.Custom, OnStylePresetChanged));

        /// <summary>
        /// Gets or sets a predifined design of circle.
        /// </summary>
        [Category("ProgressWheel")]
        [DefaultValue(typeof(StylePresets), "Custom")]
        [Description("Quickly sets the style to one of these presets, or a custom style if desired")]
        public StylePresets StylePreset
        {
            get
            {
                return (StylePresets)GetValue(StylePresetProperty);
            }
            set
            {
                SetValue(StylePresetProperty, value);
            }
        }

        /// <summary>
        /// Sets the style preset.
        /// </summary>
        /// <value>The preset.</value>
        private StylePresets Preset
        {
            set
            {
                _stylePreset = value;

                // Each preset goes through SetCircleAppearance, so the usual change callbacks
                // update the fields. Custom applies the default geometry and does not keep the
                // current values.
                switch (_stylePreset)
                {
                    case StylePresets.MacOsx:
                        SetCircleAppearance(MacOsxNumberOfSpoke, MacOsxSpokeThickness, MacOsxInnerCircleRadius, MacOsxOuterCircleRadius);
                        break;
                    case StylePresets.Firefox:
                        SetCircleAppearance(FireFoxNumberOfSpoke, FireFoxSpokeThickness, FireFoxInnerCircleRadius, FireFoxOuterCircleRadius);
                        break;
                    case StylePresets.Ie7:
                        SetCircleAppearance(Ie7NumberOfSpoke, Ie7SpokeThickness, Ie7InnerCircleRadius, Ie7OuterCircleRadius);
                        break;
                    case StylePresets.Custom:
                        SetCircleAppearance(DefaultNumberOfSpoke, DefaultSpokeThickness, DefaultInnerCircleRadius, DefaultOuterCircleRadius);
                        break;
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        #endregion

        #region Private Methods

        /// <summary>
        /// Properties the changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            progressWheel._color = (Color)e.NewValue;
            progressWheel.GenerateColorsPallet();
            progressWheel.InvalidateVisual();
        }

        /// <summary>
        /// Called when outer circle radius changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnOuterCircleRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            progressWheel._outerCircleRadius = (int)e.NewValue;
            progressWheel.InvalidateVisual();
        }

        /// <summary>
        /// Called when inner circle radius changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnInnerCircleRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            progressWheel._innerCircleRadius = (int)e.NewValue;
            progressWheel.InvalidateVisual();
        }

        /// <summary>
        /// Called when number spokes changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnNumberSpokesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;

            // Avoid divided by 0
            if ((int)e.NewValue > 0)
            {
                // A count of 0 or less leaves the previous count, palette and angles in place. The
                // modulo in TimerElapsed and the division in GetSpokesAngles both need a positive
                // count.
                progressWheel._numberOfSpoke = (int)e.NewValue;
                // The palette and angles are rebuilt after the field changes, so their lengths
                // match _numberOfSpoke, which OnRender uses to index both.
                progressWheel.GenerateColorsPallet();
                progressWheel.GetSpokesAngles();
                progressWheel.InvalidateVisual();
            }
        }

        /// <summary>
        /// Keeps NumberSpokes positive: a count of 0 or less is refused and the current count
        /// stays, so the palette and angles never divide by it or size an array with it.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="value">The requested number of spokes.</param>
        private static object OnCoerceNumberSpokes(DependencyObject d, object value)
        {
            return (int)value > 0 ? value : ((ProgressWheel)d)._numberOfSpoke;
        }

        /// <summary>
        /// Called when indicator active property changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            progressWheel._isTimerActive = (bool)e.NewValue;
            // Active already holds the new value inside this callback, so ActiveTimer rebuilds the
            // palette with or without shading to match it.
            progressWheel.ActiveTimer();
        }

        /// <summary>
        /// Called when spoke thickness changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnSpokeThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            // This only stores the value and requests no redraw, so the change shows on the next
            // tick or the next invalidation. SetCircleAppearance invalidates afterwards on its
            // own.
            progressWheel._spokeThickness = (int)e.NewValue;
        }

        /// <summary>
        /// Called when rotation speed changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnRotationSpeedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;

            // Avoid zero time span
            if ((int)e.NewValue > 0)
            {
                // Interval is in milliseconds, so larger values spin slower. System.Timers.Timer
                // rejects an interval of 0 or less with ArgumentException, so such values leave
                // the old interval in place.
                progressWheel._timer.Interval = (int)e.NewValue;
            }
        }

        /// <summary>
        /// Called when preset style changed.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnStylePresetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var progressWheel = (ProgressWheel)d;
            // WPF calls this only when StylePreset actually changes, so assigning the same preset
            // again does not reapply it.
            progressWheel.Preset = (StylePresets)e.NewValue;
        }

        /// <summary>
        /// Handles the SizeChanged event of the ProgressWheelSizeChanged control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        private void ProgressWheelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the wheel centred when the control is resized. OnRender reads _centerPoint
            // without recomputing it.
            GetControlCenterPoint();
        }

        /// <summary>
        /// Redraws graphics to create impression that spoke is spinning.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void TimerElapsed(object sender, EventArgs e)
        {
            // This runs on a timer thread. It advances the lead spoke by one and wraps, so with 10
            // spokes 9 becomes 0. _numberOfSpoke is positive here because the constructor sets it
            // before anything can start the timer, and OnNumberSpokesChanged refuses non-positive
            // counts.
            _progressValue = (_progressValue + 1) % _numberOfSpoke;

            // UI elements may only be touched on their own thread, so the redraw is queued on the
            // Dispatcher. BeginInvoke does not wait, so the timer thread never blocks on the UI
            // thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(InvalidateVisual));
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Guards the modulo below against a zero count.
            if (_numberOfSpoke > 0)
            {
                // Colour i goes to the spoke i positions after _progressValue, wrapping round.
                // With 10 spokes and _progressValue 3, angles 3 to 9 and then 0 to 2 receive
                // colours 0 to 9, so each tick turns the whole pattern by one spoke.
                int j = _progressValue;

                for (int i = 0; i < _numberOfSpoke; i++)
                {
                    j %= _numberOfSpoke;

                    // _angles and _colors must both hold at least _numberOfSpoke entries.
                    DrawLine(drawingContext, GetCoordinate(_centerPoint, _innerCircleRadius, _angles[j]), GetCoordinate(_centerPoint, _outerCircleRadius, _angles[j]), _colors[i], _spokeThickness);

                    j++;
                }
            }
            
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// Darkens the specified obj color.
        /// </summary>
        /// <param name="objColor">Color of the obj.</param>
        /// <param name="intPercent">The int percent.</param>
        private static Color Darken(Color objColor, byte intPercent)
        {
            byte intNewRedValue = objColor.R;
            byte intNewGreenValue = objColor.G;
            byte intNewBlueValue = objColor.B;

            // Only the alpha changes here. RGB is kept and intPercent becomes the alpha, so shaded
            // spokes fade by transparency.
            return Color.FromArgb(intPercent, Math.Min(intNewRedValue, (byte)255), Math.Min(intNewGreenValue, (byte)255), Math.Min(intNewBlueValue, (byte)255));
        }

        /// <summary>
        /// Generates the colors pallet.
        /// </summary>
        private void GenerateColorsPallet()
        {
            // This reads Active rather than _isTimerActive. The two agree once the Active change
            // callback has run.
            _colors = GenerateColorsPallet(_color, Active, _numberOfSpoke);
        }

        /// <summary>
        /// Generates the colors pallet.
        /// </summary>
        /// <param name="objColor">Color of the control.</param>
        /// <param name="blnShadeColor">if set to <c>true</c> [BLN shade color].</param>
        /// <param name="numSpoke">The num spoke.</param>
        private Color[] GenerateColorsPallet(Color objColor, bool blnShadeColor, int numSpoke)
        {
            // The array is sized by the NumberSpokes property, while OnRender indexes it up to
            // _numberOfSpoke. Both are equal after any positive change.
            Color[] objColors = new Color[NumberSpokes];

            // Alpha step per shaded spoke, using integer division: 255 / 10 = 25 and 255 / 24 =
            // 10. Above 255 spokes the step becomes 0 and shaded spokes are fully transparent.
            var fltIncreaseValue = (byte)(255 / NumberSpokes);

            byte intTemp = 0;

            for (int i = 0; i < NumberSpokes; i++)
            {
                // Only an active wheel is shaded. A stopped wheel draws every spoke in the plain
                // colour.
                if (blnShadeColor)
                {
                    // numSpoke normally equals NumberSpokes, which makes the right side 0. Only
                    // spoke 0 then keeps the full colour, and the rest get rising alpha.
                    if (i == 0 || i < NumberSpokes - numSpoke)
                    {
                        objColors[i] = objColor;
                    }
                    else
                    {
                        // The sum reaches at most (n - 1) * (255 / n), which stays within 255, so
                        // the byte never wraps. For 10 spokes the alphas run 25, 50 up to 225.
                        intTemp += fltIncreaseValue;
                        if (intTemp > 255)
                        {
                            intTemp = 255;
                        }
                        objColors[i] = Darken(objColor, intTemp);
                    }
                }
                else
                {
                    objColors[i] = objColor;
                }
            }

            return objColors;
        }

        /// <summary>
        /// Gets the control center point.
        /// </summary>
        private void GetControlCenterPoint()
        {
            _centerPoint = GetControlCenterPoint(this);
        }

        /// <summary>
        /// Gets the control center point.
        /// </summary>
        /// <param name="objControl">The obj control.</param>
        private static Point GetControlCenterPoint(UserControl objControl)
        {
            // The centre sits 1 pixel above the middle, so a 40 x 40 control gives (20, 19).
            return new Point { X = (float)objControl.ActualWidth / 2f, Y = ((float)objControl.ActualHeight / 2f) - 1 };
        }

        /// <summary>
        /// Draws a line.
        /// </summary>
        /// <param name="objGraphics">The graphics.</param>
        /// <param name="objPointOne">The point one.</param>
        /// <param name="objPointTwo">The point two.</param>
        /// <param name="objColor">Color of the control.</param>
        /// <param name="intLineThickness">The line thickness.</param>
        private static void DrawLine(DrawingContext objGraphics, Point objPointOne, Point objPointTwo, Color objColor, int intLineThickness)
        {
            // Create a Pen.
            var myPen = new Pen(new SolidColorBrush(objColor), intLineThickness);

            // Draw a line to the screen.
            myPen.StartLineCap = PenLineCap.Round;
            // Round caps extend each spoke by half its thickness past both ends. The MacOsx
            // preset, with radii 5 to 11 and thickness 2, therefore covers radius 4 to 12.
            myPen.EndLineCap = PenLineCap.Round;

            objGraphics.DrawLine(myPen, objPointOne, objPointTwo);
        }

        /// <summary>
        /// Gets the coordinate.
        /// </summary>
        /// <param name="objCircleCenter">The obj circle center.</param>
        /// <param name="intRadius">The int radius.</param>
        /// <param name="dblAngle">The BLN angle.</param>
        private static Point GetCoordinate(Point objCircleCenter, int intRadius, double dblAngle)
        {
            // Converts degrees to radians, so 90 becomes π/2.
            double angle = Math.PI * dblAngle / NumberOfDegreesInHalfCircle;

            // WPF's y axis points down, so increasing angles step clockwise on screen. An angle of
            // 90 at radius 10 from (20, 19) lands at (20, 29).
            return new Point(objCircleCenter.X + intRadius * (float)Math.Cos(angle), objCircleCenter.Y + (intRadius * (float)Math.Sin(angle)));
        }

        /// <summary>
        /// Gets the spokes angles.
        /// </summary>
        private void GetSpokesAngles()
        {
            _angles = GetSpokesAngles(NumberSpokes);
        }

        /// <summary>
        /// Gets the spokes angles.
        /// </summary>
        /// <param name="intNumberSpoke">The number of spokes.</param>
        private static double[] GetSpokesAngles(int intNumberSpoke)
        {
            var objAngles = new double[intNumberSpoke];

            // Spokes are spaced evenly round the circle: 10 spokes give 36 degrees each, and 24
            // give 15.
            double dblSpokeAngle = NumberOfDegreesInCircle / intNumberSpoke;

            for (int i = 0; i < intNumberSpoke; i++)
            {
                // The first spoke sits at one step rather than at 0, and the last at 360, so 10
                // spokes give 36, 72 up to 360.
                objAngles[i] = i == 0 ? dblSpokeAngle : objAngles[i - 1] + dblSpokeAngle;
            }

            return objAngles;
        }

        /// <summary>
        /// Activates the timer.
        /// </summary>
        private void ActiveTimer()
        {
            if (_isTimerActive)
            {
                _timer.Start();
            }
            else
            {
                _timer.Stop();

                // With this reset, a stopped wheel always shows the same position and a restarted
                // one begins from the first spoke.
                _progressValue = 0;
            }

            // Shading depends on the active state, so the palette is rebuilt on every switch.
            GenerateColorsPallet();

            this.InvalidateVisual();
        }

        /// <summary>
        /// Sets the circle appearance.
        /// </summary>
        /// <param name="numberSpoke">The number spoke.</param>
        /// <param name="spokeThickness">The spoke thickness.</param>
        /// <param name="innerCircleRadius">The inner circle radius.</param>
        /// <param name="outerCircleRadius">The outer circle radius.</param>
        public void SetCircleAppearance(int numberSpoke, int spokeThickness, int innerCircleRadius, int outerCircleRadius)
        {
            // NumberSpokes is set first so its callback rebuilds the palette and angles. That
            // callback ignores values of 0 or less.
            NumberSpokes = numberSpoke;
            SpokeThickness = spokeThickness;
            InnerCircleRadius = innerCircleRadius;
            OuterCircleRadius = outerCircleRadius;

            // This is needed because the SpokeThickness callback does not invalidate on its own.
            this.InvalidateVisual();
        }

        #endregion
    }
}
