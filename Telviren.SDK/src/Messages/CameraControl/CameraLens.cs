/*
 * Converts a protobuf Lens command into the SDK's ILens form. It translates the wire action,
 * offset and unit enums into SDK enums and keeps the quantity. The Lens-taking constructor does
 * all the work by calling the three mapping methods. The parameterless constructor leaves every
 * property at its default except LensAction, which it sets to UNDEFINED. The source Lens is kept
 * in a private field but is not read again after construction.
 */
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.Units;
using System;

namespace Telviren.SDK.Messages.CameraControl
{
    public class CameraLens : Interfaces.Camera.ILens
    {
        private Lens _lens;

        public CameraLens(Lens lens)
        {
            _lens = lens;
            // Quantity is copied only when the wire message marks it as present; otherwise it
            // keeps the double default of 0.
            if (_lens.QuantitySpecified)
                this.Quantity = _lens.Quantity;
            // A missing Units sub-message is treated as unit value 0, so it maps to whichever
            // Units member has numeric value 0 instead of throwing.
            this.Units = MapsUnits((Unit.UnitType)(lens.Units != null ?  (int)lens.Units.UnitValue : 0));
            this.Offset = MapOffset(lens.Offset);
            this.LensAction = MapLensAction(lens.Action);
        }

        public CameraLens()
        {
            this.LensAction = Interfaces.Enumerations.LensActions.UNDEFINED;
        }
        public LensActions LensAction
        {
            get;
            set;
        }

        public Units Units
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

        /// <summary>
        /// Maps each wire action to the SDK action of the same name; any value not listed,
        /// including the wire's unknown action, becomes UNDEFINED.
        /// </summary>
        public static LensActions MapLensAction(Lens.ActionType type)
        {
            switch (type)
            {
                case Lens.ActionType.FOCUS_FAR:
                    return Interfaces.Enumerations.LensActions.FOCUS_FAR;
                case Lens.ActionType.FOCUS_NEAR:
                    return Interfaces.Enumerations.LensActions.FOCUS_NEAR;
                case Lens.ActionType.ZOOM_TELE:
                    return Interfaces.Enumerations.LensActions.ZOOM_TELE;
                case Lens.ActionType.ZOOM_WIDE:
                    return Interfaces.Enumerations.LensActions.ZOOM_WIDE;
                case Lens.ActionType.IRIS_CLOSE:
                    return Interfaces.Enumerations.LensActions.IRIS_CLOSE;
                case Lens.ActionType.IRIS_OPEN:
                    return Interfaces.Enumerations.LensActions.IRIS_OPEN;
                case Lens.ActionType.FOCUS:
                    return Interfaces.Enumerations.LensActions.FOCUS;
                case Lens.ActionType.FOCUS_AUTO:
                    return Interfaces.Enumerations.LensActions.FOCUS_AUTO;
                case Lens.ActionType.FOCUS_SENSITIVITY:
                    return Interfaces.Enumerations.LensActions.FOCUS_SENSITIVITY;
                case Lens.ActionType.FOCUS_STEP:
                    return Interfaces.Enumerations.LensActions.FOCUS_STEP;
                case Lens.ActionType.IRIS_SENSITIVITY:
                    return Interfaces.Enumerations.LensActions.IRIS_SENSITIVITY;
                case Lens.ActionType.ZOOM:
                    return Interfaces.Enumerations.LensActions.ZOOM;
                case Lens.ActionType.ZOOM_SENSITIVITY:
                    return Interfaces.Enumerations.LensActions.ZOOM_SENSITIVITY;
                default:
                    return Interfaces.Enumerations.LensActions.UNDEFINED;
            }
        }

        /// <summary>
        /// Converts by numeric cast, so the result is right only while both unit enums keep the
        /// same numeric values; a wire value with no matching SDK member passes through as an
        /// unnamed enum value.
        /// </summary>
        public Interfaces.Enumerations.Units MapsUnits(Unit.UnitType type)
        {
            return (Units)type;
        }

        /// <summary>
        /// The wire's unknown offset and any unlisted value both map to UNKNOWN.
        /// </summary>
        public OffsetTypes MapOffset(Lens.OffsetType type)
        {
            switch (type)
            {
                case Lens.OffsetType.ABSOLUTE_OFFSET:
                    return OffsetTypes.ABSOLUTE;
                case Lens.OffsetType.RELATIVE_OFFSET:
                    return OffsetTypes.RELATIVE;
                case Lens.OffsetType.UNKNOWN_OFFSETTYPE:
                default:
                    return OffsetTypes.UNKNOWN;
            }
        }
    }
}
