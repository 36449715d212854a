/*
 * Converts between the protobuf Command envelope and the SDK's ICommand objects. The payload
 * travels as a protobuf-net extension field whose field number is the numeric value of the
 * command's MyType, so reading and writing both pass (int)cmd.MyType as the tag. GetCommand
 * decodes only PTZ payloads. GetProtobufCommand encodes PTZ and serial commands, using the private
 * helpers to copy each orientation, lens and preset and to translate SDK enums into wire enums by
 * name. Units are the one mapping done by numeric cast.
 */
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Messages.Commands;
using Telviren.SDK.ProtocolBuffers.Commands;
using Telviren.SDK.ProtocolBuffers.Units;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace Telviren.SDK.Messages
{
    internal static class CommandFactory
    {
        /// <summary>
        /// Returns null for every type other than PTZ, so callers must handle a null command.
        /// </summary>
        internal static ICommand GetCommand(Telviren.SDK.ProtocolBuffers.Commands.Command cmd)
        {
            switch (cmd.MyType)
            {
                case ProtocolBuffers.Commands.Command.Type.PTZ:
                    // Reads the PTZ extension stored under the tag equal to the PTZ enum value,
                    // which matches what GetProtobufCommand appends.
                    return new PTZCommand(Extensible.GetValue<Telviren.SDK.ProtocolBuffers.Commands.PTZ>(cmd, (int)cmd.MyType));
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Builds a Command for an IPTZCommand or an ISerialCommand; any other ICommand yields a
        /// Command with no payload, and MyType is not set here.
        /// </summary>
        internal static ProtocolBuffers.Commands.Command GetProtobufCommand(ICommand command)
        {
            var cmd = new Telviren.SDK.ProtocolBuffers.Commands.Command();
           

            if (command is Interfaces.Messages.Commands.IPTZCommand)
            {
                var ptzCommand = (Interfaces.Messages.Commands.IPTZCommand)command;
                cmd.MyType = ProtocolBuffers.Commands.Command.Type.PTZ;
                var ptz = new Telviren.SDK.ProtocolBuffers.Commands.PTZ();
                ptz.Id = "QWERTY123";
                // Orientations, lenses and presets are each converted in input order and appended
                // to the PTZ repeated fields.
                ptz.Orientation.AddRange(GetProtobufOrientations(ptzCommand));
                ptz.Lens.AddRange(GetProtobufLenses(ptzCommand.CameraControl.Lenses));
                ptz.Preset.AddRange(GetProtobufPresets(ptzCommand.CameraControl.Presets));
                ptz.Stop = ptzCommand.CameraControl.Stop;
                // StopSpecified is set only for a true Stop, so a false Stop stays unmarked as
                // present on the wire.
                if (ptz.Stop)
                    ptz.StopSpecified = true;
                // AppendValue stores the PTZ message as an extension field numbered by MyType, so
                // MyType must be assigned before this call.
                Extensible.AppendValue<Telviren.SDK.ProtocolBuffers.Commands.PTZ>(cmd, (int)cmd.MyType, ptz);
            }
            else if(command is Interfaces.Messages.Commands.ISerialCommand)
            {
                var serialCommand = (Interfaces.Messages.Commands.ISerialCommand)command;
                cmd.MyType = ProtocolBuffers.Commands.Command.Type.SERIAL;
                ProtocolBuffers.Commands.SerialCommand sc = new ProtocolBuffers.Commands.SerialCommand();
                // Copies the caller's bytes into a new array of the same length, so later changes
                // to the caller's buffer do not alter the message.
                sc.Buffer = new byte[serialCommand.Buffer.Length];
                Buffer.BlockCopy(serialCommand.Buffer, 0, sc.Buffer, 0, sc.Buffer.Length);
                Extensible.AppendValue<ProtocolBuffers.Commands.SerialCommand>(cmd, (int)cmd.MyType, sc);
            }
            return cmd;
        }

        /// <summary>
        /// Creates one Preset per input preset with the same Value, keeping order.
        /// </summary>
        static IEnumerable<Preset> GetProtobufPresets(IEnumerable<Interfaces.Camera.IPreset> presets)
        {
            List<Preset> ProtoBufPresets = new List<Preset>();
            
            foreach (var preset in presets)
            {
                Preset protoPreset = new Preset();
                protoPreset.Value = preset.Value;
                ProtoBufPresets.Add(protoPreset);
            }

            return ProtoBufPresets;
        }

        /// <summary>
        /// Rebuilds each lens field by field: action and offset go through the name-based maps, the
        /// quantity is copied, and the units are wrapped in a new Unit.
        /// </summary>
        static IEnumerable<Lens> GetProtobufLenses(IEnumerable<Interfaces.Camera.ILens> lenses)
        {
            List<Lens> protoLenses = new List<Lens>();
            foreach (var lens in lenses)
            {
                Lens protoLens = new Lens();
                protoLens.Action = MapLensAction(lens.LensAction);
                protoLens.Offset = MapLensOffset(lens.Offset);
                protoLens.Quantity = lens.Quantity;
                protoLens.Units = new Unit() { UnitValue = MapUnits(lens.Units) };
                protoLenses.Add(protoLens);
            }

            return protoLenses;
        }

        /// <summary>
        /// Offset map for lenses; UNKNOWN and any unlisted value become the wire's unknown offset
        /// type.
        /// </summary>
        static ProtocolBuffers.Commands.Lens.OffsetType MapLensOffset(OffsetTypes offsetType)
        {
            switch (offsetType)
            {
                case OffsetTypes.ABSOLUTE:
                    return Lens.OffsetType.ABSOLUTE_OFFSET;
                case OffsetTypes.RELATIVE:
                    return Lens.OffsetType.RELATIVE_OFFSET;
                case OffsetTypes.UNKNOWN:
                default:
                    return Lens.OffsetType.UNKNOWN_OFFSETTYPE;
            }
        }

        /// <summary>
        /// Inverse of CameraLens.MapLensAction: each named action maps to the same wire name, and
        /// UNDEFINED or unlisted values become UNKNOWN_ACTIONTYPE. The thirteen listed actions
        /// therefore survive a round trip unchanged.
        /// </summary>
        static ProtocolBuffers.Commands.Lens.ActionType MapLensAction(Interfaces.Enumerations.LensActions lensAction)
        {
            switch (lensAction)
            {
                case LensActions.FOCUS:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS;
                case LensActions.FOCUS_AUTO:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS_AUTO;
                case LensActions.FOCUS_FAR:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS_FAR;
                case LensActions.FOCUS_NEAR:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS_NEAR;
                case LensActions.FOCUS_SENSITIVITY:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS_SENSITIVITY;
                case LensActions.FOCUS_STEP:
                    return ProtocolBuffers.Commands.Lens.ActionType.FOCUS_STEP;
                case LensActions.IRIS_CLOSE:
                    return ProtocolBuffers.Commands.Lens.ActionType.IRIS_CLOSE;
                case LensActions.IRIS_OPEN:
                    return ProtocolBuffers.Commands.Lens.ActionType.IRIS_OPEN;
                case LensActions.IRIS_SENSITIVITY:
                    return ProtocolBuffers.Commands.Lens.ActionType.IRIS_SENSITIVITY;
                case LensActions.ZOOM:
                    return ProtocolBuffers.Commands.Lens.ActionType.ZOOM;
                case LensActions.ZOOM_SENSITIVITY:
                    return ProtocolBuffers.Commands.Lens.ActionType.ZOOM_SENSITIVITY;
                case LensActions.ZOOM_TELE:
                    return ProtocolBuffers.Commands.Lens.ActionType.ZOOM_TELE;
                case LensActions.ZOOM_WIDE:
                    return ProtocolBuffers.Commands.Lens.ActionType.ZOOM_WIDE;
                case LensActions.UNDEFINED:
                default:
                    return ProtocolBuffers.Commands.Lens.ActionType.UNKNOWN_ACTIONTYPE;
            }
        }



        /// <summary>
        /// Takes the whole PTZ command and reads its CameraControl.Orienations, converting each
        /// entry's offset, quantity, units and orientation type.
        /// </summary>
        static IEnumerable<Orientation> GetProtobufOrientations(Interfaces.Messages.Commands.IPTZCommand ptzCommand)
        {
            List<Orientation> protoOrientations = new List<Orientation>();
            foreach (var orientation in ptzCommand.CameraControl.Orienations)
            {
                Orientation protoOrientation = new Orientation();
                protoOrientation.Offset = MapOffset(orientation.Offset);
                protoOrientation.Quantity = orientation.Quantity;
                protoOrientation.Units = new Unit() { UnitValue = MapUnits(orientation.Units) };
                protoOrientation.MyOrientation = MapOrientationType(orientation.Orientation);

                protoOrientations.Add(protoOrientation);
            }

            return protoOrientations;
        }

        /// <summary>
        /// Maps orientation actions by name; UNDEFINED and any unlisted value become
        /// UNKNOWN_Orientation.
        /// </summary>
        static Orientation.OrientationType MapOrientationType(OrientationActions type)
        {
            switch (type)
            {
                case OrientationActions.DOWN:
                    return Orientation.OrientationType.DOWN;
                case OrientationActions.FLIP_Y:
                    return Orientation.OrientationType.FLIP_Y;
                case OrientationActions.INVERTED_X:
                    return Orientation.OrientationType.INVERTED_X;
                case OrientationActions.INVERTED_Y:
                    return Orientation.OrientationType.INVERTED_Y;
                case OrientationActions.LEFT:
                    return Orientation.OrientationType.LEFT;
                case OrientationActions.PITCH:
                    return Orientation.OrientationType.PITCH;
                case OrientationActions.RIGHT:
                    return Orientation.OrientationType.RIGHT;
                case OrientationActions.ROLL:
                    return Orientation.OrientationType.ROLL;
                case OrientationActions.SENSITIVITY_X:
                    return Orientation.OrientationType.SENSITIVITY_X;
                case OrientationActions.SENSITIVITY_Y:
                    return Orientation.OrientationType.SENSITIVITY_Y;
                case OrientationActions.UP:
                    return Orientation.OrientationType.UP;
                case OrientationActions.YAW:
                    return Orientation.OrientationType.YAW;
                case OrientationActions.UNDEFINED:
                default:
                    return Orientation.OrientationType.UNKNOWN_Orientation;
            }
        }

        /// <summary>
        /// Numeric cast, the reverse of CameraLens.MapsUnits, which relies on both enums sharing
        /// numeric values. Example: an SDK unit with value 2 becomes wire unit type 2 whatever the
        /// member names are.
        /// </summary>
        static Unit.UnitType MapUnits(Interfaces.Enumerations.Units units)
        {
            return (Unit.UnitType)units;
        }

        /// <summary>
        /// Same mapping as MapLensOffset, but it targets the Orientation message's own OffsetType
        /// enum, which is a separate type.
        /// </summary>
        static Orientation.OffsetType MapOffset(OffsetTypes offsetType)
        {
            switch (offsetType)
            {
                case OffsetTypes.ABSOLUTE:
                    return Orientation.OffsetType.ABSOLUTE_OFFSET;
                case OffsetTypes.RELATIVE:
                    return Orientation.OffsetType.RELATIVE_OFFSET;
                case OffsetTypes.UNKNOWN:
                default:
                    return Orientation.OffsetType.UNKNOWN_OFFSETTYPE;
            }
        }
    }
}
