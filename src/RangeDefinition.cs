using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Describes a gauge range from Min to Max drawn with a stroke and a thickness. Defaults are
    /// Min 0, Max 1, Thickness 20 and Stroke null. Each change is reported through PropertyChanged
    /// under the dependency property's name, which matches the CLR property name.
    /// </summary>
    public class RangeDefinition : FrameworkContentElement, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constants

        #endregion Constants
        #region Fields

        /// <summary>
        /// Starts as a no-op delegate, so invoking it needs no null check. Subscribers can never
        /// remove it because they hold no reference to it.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedHandler = (o, e) => { };

        #endregion

        #region Constructors

        #endregion
        #region Custom Events

        #endregion Custom Events

        #region Public Properties

        /// <summary>
        /// Defines the Max. DependencyProperty Max
        /// </summary>
        private static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(RangeDefinition), new PropertyMetadata(1d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the max.
        /// </summary>
        /// <value>The max.</value>

        public double Max
        {
            get
            {
                return (double)GetValue(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
            }
        }

        /// <summary>
        /// Defines the Min. DependencyProperty Min
        /// </summary>
        private static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(RangeDefinition), new PropertyMetadata(0d, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the min.
        /// </summary>
        /// <value>The min.</value>

        public double Min
        {
            get
            {
                return (double)GetValue(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
            }
        }

        /// <summary>
        /// Defines the Stroke. DependencyProperty Color
        /// </summary>
        private static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register("Stroke", typeof(Brush), typeof(RangeDefinition), new PropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the color.
        /// </summary>

        public Brush Stroke
        {
            get
            {
                return (Brush)GetValue(StrokeProperty);
            }
            set
            {
                SetValue(StrokeProperty, value);
            }
        }

        /// <summary>
        /// Defines the Thickness. DependencyProperty Thickness
        /// </summary>
        private static readonly DependencyProperty ThicknessProperty =
            DependencyProperty.Register("Thickness", typeof(int), typeof(RangeDefinition), new PropertyMetadata(20, OnPropertyChanged));

        /// <summary>
        /// Gets or sets the thickness.
        /// </summary>
        /// <value>The thickness.</value>

        public int Thickness
        {
            get
            {
                return (int)GetValue(ThicknessProperty);
            }
            set
            {
                SetValue(ThicknessProperty, value);
            }
        }

        #endregion
        #region Public Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedHandler += value;
            }
            remove
            {
                PropertyChangedHandler -= value;
            }
        }

        #endregion

        #region Public Methods

        #endregion
        #region Private Methods

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rangeDefinition = (RangeDefinition)d;
            // WPF calls this only when the effective value actually changes, so assigning an equal
            // value raises nothing. The sender passed on is the element itself.
            rangeDefinition.PropertyChangedHandler(d, new PropertyChangedEventArgs(e.Property.Name));
        }

        #endregion
    }
}
