namespace Telviren.SDK.Data.Attributes
{
    /// <summary>
    /// Coordinate axis whose value a ColorAxis colours by.
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z
    }

    /// <summary>
    /// Colour ramps that ColorRamp can make.
    /// </summary>
    public enum ColorMap
    {
        Jet,
        Gray,
        Hot
    }

    /// <summary>
    /// How a line is drawn.
    /// </summary>
    public enum LinePatternEnum
    {
        Solid,
        Dashed,
        Dotted,
        DashDot
    }
}
