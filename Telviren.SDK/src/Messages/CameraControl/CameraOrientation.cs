/*
 * Holds one camera rotation request: a direction or axis, an amount, its unit and whether the
 * amount is absolute or relative. An instance is filled either with neutral defaults or from a
 * protocol-buffer Orientation message. For a message, that constructor runs each field through one
 * of three private static mapping methods, which translate the protocol enumerations into the
 * SDK's own types.
 */
using System;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.Units;
using Telviren.SDK.Interfaces.Enumerations;

namespace Telviren.SDK.Messages.CameraControl
{
    public class CameraOrientation : IOrientation
    {
        /// <summary>
        /// Machine action for quantity
        /// </summary>
        public OrientationActions Orientation { get; set; }

        /// <summary>
        /// Quantity to rotate
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Unit of rotation
        /// </summary>
        public Units Units { get; set; }

        /// <summary>
        /// Offset type of rotation
        /// </summary>
        public OffsetTypes Offset { get; set; }

        /// <summary>
        /// Creates a instance of the type CameraOrientation
        /// </summary>
        public CameraOrientation()
        {
            // Defaults are sentinel values (UNKNOWN offset, UNDEFINED action, zero quantity), so
            // an unfilled instance does not look like a real command; Units starts as Normalized.
            Offset = OffsetTypes.UNKNOWN;
            Quantity = 0.0f;
            Units = Units.Normalized;
            Orientation = OrientationActions.UNDEFINED;
        }

        /// <summary>
        /// Creates a instance of the type CameraOrientation
        /// </summary>
        /// <param name="or">ProtoBuffers Type for Orientation</param>
        public CameraOrientation(Orientation or)
        {
            // Each message field goes through its mapper, so values the mappers do not list become
            // UNDEFINED or UNKNOWN rather than throwing.
            Orientation = MapOrientation(or.MyOrientation);
            Quantity = or.Quantity;
            // When the message carries no Units sub-message, VPENUMERATORUNITS is used as the
            // source value, so MapUnitType still receives a defined input.
            Units = MapUnitType(or.Units != null ? or.Units.UnitValue : Unit.UnitType.VPENUMERATORUNITS);
            Offset = MapOffset(or.Offset);
        }
        //Mapping Enumerations
        private static OrientationActions MapOrientation(Orientation.OrientationType orientation)
        {
            // The default branch catches every value not among the seven named ones and maps it to
            // UNDEFINED.
            switch (orientation)
            {
                default:
                    return OrientationActions.UNDEFINED;
                case ProtocolBuffers.Commands.Orientation.OrientationType.DOWN:
                    return OrientationActions.DOWN;
                case ProtocolBuffers.Commands.Orientation.OrientationType.UP:
                    return OrientationActions.UP;
                case ProtocolBuffers.Commands.Orientation.OrientationType.LEFT:
                    return OrientationActions.LEFT;
                case ProtocolBuffers.Commands.Orientation.OrientationType.RIGHT:
                    return OrientationActions.RIGHT;
                case ProtocolBuffers.Commands.Orientation.OrientationType.ROLL:
                    return OrientationActions.ROLL;
                case ProtocolBuffers.Commands.Orientation.OrientationType.PITCH:
                    return OrientationActions.PITCH;
                case ProtocolBuffers.Commands.Orientation.OrientationType.YAW:
                    return OrientationActions.YAW;
            }
        }
        private static Units MapUnitType(Unit.UnitType units)
        {
            // A plain numeric cast: the result is the Units member with the same underlying
            // number, so both enumerations must keep matching numbering; a number with no matching
            // member passes through unnamed.
            return (Units)units;
        }
        private static OffsetTypes MapOffset(Orientation.OffsetType offset)
        {
            // Only the absolute and relative offsets are translated; any other value yields
            // UNKNOWN.
            switch (offset)
            {
                default:
                    return OffsetTypes.UNKNOWN;
                case ProtocolBuffers.Commands.Orientation.OffsetType.ABSOLUTE_OFFSET:
                    return OffsetTypes.ABSOLUTE;
                case ProtocolBuffers.Commands.Orientation.OffsetType.RELATIVE_OFFSET:
                    return OffsetTypes.RELATIVE;
            }
        }
    }
}
