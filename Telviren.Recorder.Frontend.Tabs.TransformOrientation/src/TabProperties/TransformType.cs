namespace Telviren.Recorder.Frontend.Tabs.TabProperties
{
    /// <summary>
    /// The kind of transform a "Transform*" pipeline component applies; the Transforms tab shows
    /// an editor per kind.
    /// </summary>
    public enum TransformType
    {
        ROTATION
    }
}
