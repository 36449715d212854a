/*
 * Internal data item that declares no members of its own, so an instance carries only what the
 * Data base class defines.
 */
namespace Telviren.SDK.Messages.Data
{
    #region using directives


    using Telviren.SDK.Interfaces.Messages.Data;
    using Telviren.SDK.ProtocolBuffers;
    using Telviren.SDK.ProtocolBuffers.Commands;
    using Telviren.SDK.ProtocolBuffers.Coordinates;

    #endregion

    internal class CoordinateData : Data
    {
        public CoordinateData()
        {
            
        }
    }
}
