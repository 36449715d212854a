/*
 * Wraps a camera-control object as a PTZ command, built either from a protocol-buffer PTZ message
 * or from a ready ICameraControl, and exposes it read-only.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Commands;
using Telviren.SDK.Interfaces.Camera;
using Telviren.SDK.Messages.CameraControl;
using Telviren.SDK.ProtocolBuffers.Commands;

namespace Telviren.SDK.Messages.Commands
{
    /// <summary>
    /// Command-Type for camera control
    /// </summary>
    public class PTZCommand : IPTZCommand
    {
        /// <summary>
        /// Set once in a constructor; there is no setter, so the wrapped control cannot be swapped
        /// afterwards.
        /// </summary>
        private readonly ICameraControl _cameraControl;

        public ICameraControl CameraControl
        {
            get {return _cameraControl;}
        }
        public PTZCommand(ProtocolBuffers.Commands.PTZ protobufptz)
        {
            // The protocol-buffer message is handed to CameraControl, which does the conversion.
            _cameraControl = new CameraControl.CameraControl(protobufptz);
        }


        public PTZCommand(ICameraControl cameraControl)
        {
            // Stored as given, without checks.
            _cameraControl = cameraControl;

        }
    }
}
