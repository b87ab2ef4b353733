using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Describes caption text placed on a gauge. None of its properties register a default, so Text
    /// and Foreground start null and Size, X and Y start at 0. Every change is reported by name
    /// through PropertyChanged.
    /// </summary>
    public class GaugeCaption : FrameworkContentElement, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constants

        #endregion Constants
        #region Fields

        /// <summary>
        /// Starts as a no-op delegate, so invoking it needs no null check, and subscribers can
        /// never remove it because they hold no reference to it.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedHandler = (s, p) => { };

        #endregion

        #region Constructors

        #endregion
        #region Custom Events

        #endregion Custom Events

        #region Public Properties

        /// <summary>
        /// Defines the Text. DependencyProperty Text
        /// </summary>
        private static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(GaugeCaption), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Defines the Size. DependencyProperty Size
        /// </summary>
        private static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(int), typeof(GaugeCaption), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>The size of the font.</value>

        public int Size
        {
            get
            {
                return (int)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }

        /// <summary>
        /// The brush for the caption text. It is null until set.
        /// </summary>
        private static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(Brush), typeof(GaugeCaption), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Gets or sets the color of the font.
        /// </summary>
        /// <value>The color of the font.</value>

        public Brush Foreground
        {
            get
            {
                return (Brush)GetValue(ForegroundProperty);
            }
            set
            {
                SetValue(ForegroundProperty, value);
            }
        }

        /// <summary>
        /// Defines the Y. DependencyProperty Y
        /// </summary>
        private static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(GaugeCaption), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>The Y.</value>

        public double Y
        {
            get
            {
                return (double)GetValue(YProperty);
            }
            set
            {
                SetValue(YProperty, value);
            }
        }

        /// <summary>
        /// Defines the X. DependencyProperty X
        /// </summary>
        private static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(GaugeCaption), new PropertyMetadata(OnPropertyChanged));

        /// <summary>
        /// Gets or sets the X.
        /// </summary>
        /// <value>The X.</value>

        public double X
        {
            get
            {
                return (double)GetValue(XProperty);
            }
            set
            {
                SetValue(XProperty, value);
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

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Numbers are formatted with the current culture. X 10.5, Y 20 and Text "Max" give
            // "Caption:10.5//20.Max", and a culture with a decimal comma gives 10,5 instead.
            return string.Format("Caption:{0}//{1}.{2}", X, Y, Text);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gaugeCaption = (GaugeCaption)d;
            // This is raised for every property, so listeners filter by PropertyName, which equals
            // the CLR property name.
            gaugeCaption.PropertyChangedHandler(d, new PropertyChangedEventArgs(e.Property.Name));
        }

        #endregion
    }

}
