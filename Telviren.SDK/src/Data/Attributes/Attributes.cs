/*
 * Defines named drawing attributes, each pairing a fixed upper-case key with a typed value, plus
 * two value classes with guarded setters. AttributeBase stores the name and value given by each
 * subclass and hands the value out as object. ColorAxis maps a number to one of 256 colors from a
 * chosen color map, restricting input to a clamp window that sits inside its range.
 * PointSizeExtended keeps point sizes and a damping factor within fixed limits.
 */
using System.Drawing;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Attributes
{
    /// <summary>
    /// Immutable name and value pair; Value boxes T as object, so callers pick the attribute by
    /// Name and cast the value themselves.
    /// </summary>
    public abstract class AttributeBase<T> : IAttribute
    {
        private readonly string _name;
        private readonly T _value;

        protected AttributeBase(string name, T value)
        {
            _name = name;
            _value = value;
        }


        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }
    }

    public class ColorAttribute : AttributeBase<Color>
    {
        public ColorAttribute(Color color)
            : base("COLOR", color)
        {
        }
    }

    public class ColorAxisAttribute : AttributeBase<ColorAxis>
    {
        public ColorAxisAttribute(ColorAxis colorAxis)
            : base("COLOR-AXIS", colorAxis)
        {
        }
    }

    /// <summary>
    /// Setting MinRange or MaxRange also resets the matching clamp to that value, so set the range
    /// first and narrow the clamps after it.
    /// </summary>
    public class ColorAxis
    {
        private double _minRange;
        private double _maxRange;
        private double _minClamp;
        private double _maxClamp;
        private Axis _axis;
        private ColorMap _colorMap = ColorMap.Jet;
        private System.Collections.Generic.IDictionary<int, Color> _colors;

        public ColorAxis()
        {
            // Runs the ColorMap setter on the Jet default so the color table exists before
            // GetValue is called.
            ColorMap = _colorMap;
        }

        public Axis Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }

        public  double MaxRange
        {
            get { return _maxRange; }
            set { _maxRange = _maxClamp = value; }
        }

        public  double MinRange
        {
            get { return _minRange; }
            set {  _minRange =  _minClamp = value; }
        }

        public double MaxClamp
        {
            get { return _maxClamp; }
            // Keeps MaxClamp between MinClamp and MaxRange; with range 0 to 100 and MinClamp 20,
            // setting 10 gives 20 and setting 150 gives 100.
            set { _maxClamp = (value < _minClamp) ? _minClamp : (value > _maxRange) ? _maxRange : value; }
        }

        public double MinClamp
        {
            get { return _minClamp; }
            // Keeps MinClamp between MinRange and MaxClamp, mirroring the MaxClamp setter.
            set { _minClamp = (value < _minRange) ? _minRange : (value > _maxClamp) ? _maxClamp : value; }
        }

        public ColorMap ColorMap
        {
            get { return _colorMap; }
            set
            {
                _colorMap = value;

                // Each change of map rebuilds the whole 256-entry table, so GetValue reads colors
                // from the current map.
                var ramp = new Telviren.SDK.Data.Internal.ColorRamp(256);
                _colors = ramp.GetColors(_colorMap);
            }
            
        }

        public Color GetValue(double input)
        {
            // Input outside the clamp window takes the window's edge, but its position is measured
            // against the full range, so a narrowed clamp uses only part of the color table.
            var clampedInput = (input < _minClamp ? _minClamp : (input > _maxClamp ? _maxClamp : input));
            var offsetInput = clampedInput - _minRange;
            var normalizedOffsetInput = (_maxRange == _minRange) ? 0.0 : offsetInput / (_maxRange - _minRange);
            // Truncates to a table index: with range 0 to 100, input 50 gives 0.5 * 255 = 127.5
            // and index 127, while input 150 is clamped to 100 and gives 255. When MinRange equals
            // MaxRange, every input maps to index 0.
            var index = (int)(normalizedOffsetInput * 255.0);
            return _colors[index];
        }
    }

    public class InnerColorAttribute : AttributeBase<Color>
    {
        public InnerColorAttribute(Color color)
            : base("INNER-COLOR", color)
        {
        }
    }

    public class LinePatternAttribute : AttributeBase<LinePatternEnum>
    {
        public LinePatternAttribute(LinePatternEnum pattern)
            : base("LINE-PATTERN", pattern)
        {
        }
    }

    public class LineWidthAttribute : AttributeBase<float>
    {
        public LineWidthAttribute(float lineWidth)
            : base("LINE-WIDTH", lineWidth)
        {
        }
    }

    public class PointSelectionToleranceAttribute : AttributeBase<float>
    {
        public PointSelectionToleranceAttribute(float toleranceSize)
            : base("POINT-SELECTION-TOLERANCE", toleranceSize)
        {
        }
    }

    public class PointSizeAttribute : AttributeBase<float>
    {
        public PointSizeAttribute(float pointSize)
            : base("POINT-SIZE", pointSize)
        {
        }
    }

    public class PointSizeExtendedAttribute : AttributeBase<PointSizeExtended>
    {
        public PointSizeExtendedAttribute(PointSizeExtended pointSizeExtended)
            : base("POINT-SIZE-EXTENDED", pointSizeExtended)
        {
        }
    }

    /// <summary>
    /// Holds settings for points whose size varies; each setter forces its value into a bound, and
    /// the two size bounds depend on each other.
    /// </summary>
    public class PointSizeExtended
    {
        private const float POINTMAXSIZE = 25f;
        private const float POINTMINSIZE = 0f;
        private const float DAMPINGMIN = 0.1f;
        private const float DAMPINGMAX = 10.0f;

        /// <summary>
        /// Getter/Setter for PointMaxSize
        /// A min range is also maintained
        /// Guarded for illegal values
        /// For large range use a log scaleable control
        /// </summary>
        public float PointMaxSize { 
            get { return _pointMaxSize; } 
            set { 
                // The upper bound is 25 and the lower bound is the current PointMinSize; with the
                // default minimum of 1, setting 0.5 gives 1 and setting 40 gives 25.
                _pointMaxSize = (value<PointMinSize) ? PointMinSize : (value > POINTMAXSIZE) ? POINTMAXSIZE : value;
            } 
        }
     
        /// <summary>
        /// Getter/Setter for PointMinSize
        /// A max range is also maintained
        /// Guarded for illegal values
        /// For large range use a log scaleable control
        /// </summary>
        public float PointMinSize { 
            get { return _pointMinSize; } 
            set { 
                // Because the current maximum caps this value, raise PointMaxSize before
                // PointMinSize: with both at the default 1, setting PointMinSize to 5 leaves it at
                // 1.
                _pointMinSize = (value<POINTMINSIZE)? POINTMINSIZE : (value>PointMaxSize)?PointMaxSize : value;
            } 
        }


        /// <summary>
        /// Getter/Setter for Damping
        /// Guarded for illegal values
        /// For large range use a log scaleable control
        /// </summary>
        public float Damping { 
            get { return _damping; } 
            set {
                // Setting 0 gives 0.1 and setting 20 gives 10.
                _damping = (value < DAMPINGMIN) ? DAMPINGMIN : (value > DAMPINGMAX) ? DAMPINGMAX : value;
            } 
        }
     
        // default values
        private float _pointMaxSize = 1f;
        private float _pointMinSize = 1f;
        private float _damping = 1f;

    }
}
