namespace Telviren.Recorder.Frontend.Tabs
{
    /// <summary>
    /// The side of a pipeline box on which a connection starts or ends
    /// </summary>
    internal enum ConnectorOrientation
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }
}
