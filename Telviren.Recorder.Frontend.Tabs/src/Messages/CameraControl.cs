/*
 * Builds camera control messages: CameraControl gathers lens and orientation commands, presets,
 * pressed button ids and a stop flag, while CameraLens and CameraOrientation each carry one action
 * with an offset type, units and a quantity. Their static factories fill in the offset type and
 * units, so callers only pass the action-specific value, and the results are added to a
 * CameraControl through its Add overloads.
 */
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Interfaces.Enumerations;


namespace Telviren.Recorder.Frontend.Tabs.Messages
{
    /// <summary>
    /// Mutable camera control message. Lists are exposed directly, so callers add presets and
    /// pressed button ids through the getters.
    /// </summary>
    public class CameraControl : ICameraControl
    {
        /// <summary>
        /// False unless set through the bool constructor or the Stop setter.
        /// </summary>
        private bool _stop = false;
        /// <summary>
        /// The readonly fields keep the same list instances for the object's lifetime, so items
        /// added through Add and through the getters land in the same list.
        /// </summary>
        private readonly List<IOrientation> _oriens = new List<IOrientation>();
        private readonly List<ILens> _lenses = new List<ILens>();
        private readonly List<IPreset> _presets = new List<IPreset>();
        private readonly List<string> _buttons = new List<string>();

        public CameraControl() { }
        
        /// <summary>
        /// Only the stop flag is set here; all four lists start empty.
        /// </summary>
        public CameraControl(bool stop)
        {
            _stop = stop;
        }

        /// <summary>
        /// Picks the list by argument type. No null check is made, so a null entry is stored like
        /// any other.
        /// </summary>
        public void Add(ILens lens) { _lenses.Add(lens); }
        public void Add(IOrientation orien) { _oriens.Add(orien); }

        /// <summary>
        /// These return the live internal lists, not copies.
        /// </summary>
        public List<ILens> Lenses   { get { return _lenses; } }
        public List<IOrientation> Orienations    { get { return _oriens; } }
        
        public bool Stop
        {
            get
            {
                return _stop;
            }
            set
            {
                _stop = value;
            }
        }

        public List<IPreset> Presets   { get { return _presets; } }
        public List<string> ButtonIdsPressed { get { return _buttons; } }
    }

    public class CameraLens : ILens
    {
        /// <summary>
        /// Each argument is stored unchanged, with val going to Quantity; ZoomSensitivity(0.5)
        /// gives ZOOM_SENSITIVITY, RELATIVE, Normalized and 0.5.
        /// </summary>
        public CameraLens(LensActions action, OffsetTypes offset, Units units, double val)
        {
            Offset = offset;
            Units = units;
            LensAction = action;
            Quantity = val;
        }

        /// <summary>
        /// Relative sensitivity change in plain value units.
        /// </summary>
        public static CameraLens ZoomSensitivity(double val)
        {
            return new CameraLens(LensActions.ZOOM_SENSITIVITY, OffsetTypes.RELATIVE, Units.Normalized, val);
        }

        /// <summary>
        /// The setters are public, so a factory-built lens can be changed after creation.
        /// </summary>
        public LensActions LensAction
        {
            get;
            set;
        }

        public OffsetTypes Offset
        {
            get;
            set;
        }

        public double Quantity
        {
            get;
            set;
        }

        public Units Units
        {
            get;
            set;
        }
    }

    public class CameraOrientation : IOrientation
    {
        public CameraOrientation(OrientationActions action, OffsetTypes offset, Units units, double val)
        {
            Offset = offset;
            Units = units;
            Orientation = action;
            Quantity = val;
        }

        /// <summary>
        /// SensitivityX(2.0) gives SENSITIVITY_X with Quantity 2.0; SensitivityY differs only in
        /// its action.
        /// </summary>
        public static CameraOrientation SensitivityX(double val)
        {
            return new CameraOrientation(OrientationActions.SENSITIVITY_X, OffsetTypes.RELATIVE, Units.Normalized, val);
        }

        public static CameraOrientation SensitivityY(double val)
        {
            return new CameraOrientation(OrientationActions.SENSITIVITY_Y, OffsetTypes.RELATIVE, Units.Normalized, val);
        }

        /// <summary>
        /// Boolean flags are carried in Quantity as 1 for true and 0 for false. All factory methods
        /// use RELATIVE offset and Normalized units, which the render strategies read.
        /// </summary>
        public static CameraOrientation InvertedX(bool flip)
        {
            return new CameraOrientation(OrientationActions.INVERTED_X, OffsetTypes.RELATIVE, Units.Normalized, flip ? 1 : 0);
        }

        public static CameraOrientation InvertedY(bool flip)
        {
            return new CameraOrientation(OrientationActions.INVERTED_Y, OffsetTypes.RELATIVE, Units.Normalized, flip ? 1 : 0);
        }

        /// <summary>
        /// Uses the FLIP_Y action; Flip(true) stores Quantity 1 and Flip(false) stores 0.
        /// </summary>
        public static CameraOrientation Flip(bool flip)
        {
            return new CameraOrientation(OrientationActions.FLIP_Y, OffsetTypes.RELATIVE, Units.Normalized, flip ? 1 : 0);
        }

        public OffsetTypes Offset
        {
            get;
            set;
        }

        public OrientationActions Orientation
        {
            get;
            set;
        }

        public double Quantity
        {
            get;
            set;
        }

        public Units Units
        {
            get;
            set;
        }
    }
}
