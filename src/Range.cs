/*
 * Turns one band of a circular gauge into WPF path markup for an arc. The constructor converts the
 * definition's Min and Max into angles counted back from the start angle and places both ends on
 * the radius circle. Commands joins those ends with Size and the large-arc flag. Each setter
 * feeding that string announces Commands.
 */
namespace System.Windows.Controls
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    public class Range : INotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor: an arc spanning 180 degrees or more needs the large-arc
        /// flag to take the long way round.
        /// </summary>
        private readonly bool _isLargeArc;
        private Brush _brush = new SolidColorBrush(Colors.Black);
        private string _commands = string.Empty;
        private Point _end;
        private Size _size;
        private Point _start;
        private int _thickness;

        public Range(RangeDefinition definition, Point center, double startAngle, double sweepAngle, int radius, Size size)
        {
            // Angles fall from startAngle as the fraction grows, e.g. startAngle 225, sweepAngle
            // 270 and Min 0.5 give 225 - 135 = 90 degrees.
            double minAngle = startAngle - (sweepAngle * definition.Min);
            double maxAngle = startAngle - (sweepAngle * definition.Max);
            // These setters raise PropertyChanged during construction; the empty delegate on the
            // event means no subscriber is needed.
            this.Start = GetCoordinate(center, radius, minAngle);
            this.End = GetCoordinate(center, radius, maxAngle);
            this.Size = size;
            this.Stroke = definition.Stroke;
            this.Thickness = definition.Thickness;
            this._isLargeArc = Math.Abs(maxAngle - minAngle) >= 180.0;
        }

        public string Commands
        {
            get
            {
                // Rebuilt from the current fields on each read, with InvariantCulture so points
                // print as x,y; the final 1 sweeps clockwise, matching angles that fall from start
                // to end on a y-down screen.
                this._commands = string.Format(CultureInfo.InvariantCulture, "M {0} A {1} 0 {2} 1 {3}", this.Start, this.Size, this._isLargeArc ? "1" : "0", this.End);
                return this._commands;
            }
            set
            {
                this._commands = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Commands"));
            }
        }

        public Point End
        {
            get
            {
                return this._end;
            }
            set
            {
                this._end = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Commands"));
            }
        }

        public int Max { get; set; }

        public int Min { get; set; }

        public Size Size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Commands"));
            }
        }

        public Point Start
        {
            get
            {
                return this._start;
            }
            set
            {
                this._start = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Commands"));
            }
        }

        public Brush Stroke
        {
            get
            {
                return this._brush;
            }
            set
            {
                this._brush = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Stroke"));
            }
        }

        public int Thickness
        {
            get
            {
                return this._thickness;
            }
            set
            {
                this._thickness = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Thickness"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Degrees to a point on the circle, with Y subtracted because screen Y grows downward:
        /// centre (100,100), radius 50, angle 90 gives about (100,50).
        /// </summary>
        private static Point GetCoordinate(Point center, int radius, double angle)
        {
            double alpha = (Math.PI * angle) / 180.0;
            return new Point(center.X + (radius * ((float)Math.Cos(alpha))), center.Y - (radius * ((float)Math.Sin(alpha))));
        }
    }
}
