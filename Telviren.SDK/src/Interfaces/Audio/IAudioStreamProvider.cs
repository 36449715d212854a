/*
 * Declares a sink that accepts raw audio bytes pushed in by callers.
 */
namespace Telviren.SDK.Interfaces.Audio
{
    public interface IAudioStreamProvider
    {
        void AddAudio(byte[] audio);
    }
}
