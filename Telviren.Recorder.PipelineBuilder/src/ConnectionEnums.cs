namespace Telviren.Recorder.PipelineBuilder
{
    /// <summary>
    /// Describes the symbols that can be drawn at the ends of a connection
    /// </summary>
    public enum ArrowSymbol
    {
        /// <summary>
        /// No symbol
        /// </summary>
        None,
        /// <summary>
        /// Arrow
        /// </summary>
        Arrow,
        /// <summary>
        /// Diamond
        /// </summary>
        Diamond
    }

    /// <summary>
    /// Describes the position of a Connector of a DesignerItem
    /// </summary>
    public enum ConnectorOrientation
    {
        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Left side, between TopLeft and BottomLeft corners
        /// </summary>
        Left,
        /// <summary>
        /// Upper side, between TopLeft and TopRight corners
        /// </summary>
        Top,
        /// <summary>
        /// Right side, TopRight and BottomRight corners
        /// </summary>
        Right,
        /// <summary>
        /// Bottom side, between BottomLeft and BottomRight corners
        /// </summary>
        Bottom
    };
}
