/*
 * Extends NAudio's IWaveProvider with pushed-in samples and a readiness signal.
 */
using NAudio.Wave;

namespace Telviren.SDK.Interfaces.Audio
{
    public delegate void WaveProviderInitialized(object sender, ITelvirenWaveProvider args);

    public interface ITelvirenWaveProvider : IWaveProvider
    {
        /// <summary>
        /// Handlers receive the provider itself as the second argument.
        /// </summary>
        event WaveProviderInitialized Initialized;
        void AddSamples(byte[] buffer, int offset, int count);
        bool IsInitialized { get; }
    }
}
