/*
 * Pair of external and internal strings, fixed by the constructor because the setters are private.
 */
namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    public class Mapping
    {
        public Mapping(string extrn, string intrnl)
        {
            External = extrn;
            Internal = intrnl;
        }

        public string External { get; private set; }
        public string Internal { get; private set; }
    }
}
