/*
 * Property bag for border row and column counts. Each value has a paired Specified flag that this
 * class never sets or checks, so callers must keep each pair consistent.
 */
namespace Telviren.SDK.Messages.Media
{
    using Telviren.SDK.Decoding.Interfaces.Media;

    public class LadybugImageBorder : ILadybugImageBorder
    {
        public int uiTopRows { get; set; }

        public bool uiTopRowsSpecified { get; set; }

        public int uiBottomRows { get; set; }

        public bool uiBottomRowsSpecified { get; set; }

        public int uiLeftCols { get; set; }

        public bool uiLeftColsSpecified { get; set; }

        public int uiRightCols { get; set; }

        public bool uiRightColsSpecified { get; set; }
    }
}
