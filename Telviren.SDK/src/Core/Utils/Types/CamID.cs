/*
 * Declares an internal enumeration whose only member, ArrayID, has value -1.
 */
namespace Core.Utils.Types
{
    internal enum CamID
    {
        ArrayID = -1,
    }
}
