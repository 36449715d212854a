/*
 * Wraps a protobuf Preset as an IPreset by copying its integer Value.
 */
using Telviren.SDK.Interfaces.Camera;

namespace Telviren.SDK.Messages.CameraControl
{
    public class Preset : IPreset
    {
        public Preset(Telviren.SDK.ProtocolBuffers.Commands.Preset preset)
        {
            this.Value = preset.Value;
        }
        public int Value
        {
            get;
            set;
        }
    }
}
