namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// Rows and columns cut off each side of a Ladybug image.
    /// </summary>
    public interface ILadybugImageBorder
    {
        int uiTopRows { get; }

        int uiBottomRows { get; }

        int uiLeftCols { get; }

        int uiRightCols { get; }
    }
}
