using Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Turns the index entries of a device into the sequence of its triggers.
    /// </summary>
    public interface ISequenceBuilder
    {
        /// <summary>
        /// True when the entries of the signal carry what this builder needs.
        /// </summary>
        bool Supports(IIndexSignal signal);

        Signal Create(IIndexSignal signal);
    }
}
