using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Tabs.TransformOrientation
{
    /// <summary>
    /// A change to a transform component that writes its property values to the recorder.
    /// </summary>
    public interface ITransformsRequest
    {
        string ComponentName { get; set; }

        void Apply(IRecorderClient client);
    }
}
