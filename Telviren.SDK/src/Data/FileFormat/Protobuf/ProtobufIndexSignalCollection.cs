/*
 * Binds the generic index signal collection to protobuf index entries without adding members.
 */
using Telviren.SDK.Data.FileFormat.Signals;
using Telviren.SDK.Interfaces;
using static Telviren.SDK.ProtocolBuffers.Coordinates.Time;

namespace Telviren.SDK.Data.FileFormat.Protobuf
{
    internal class ProtobufIndexSignalCollection :
        IndexSignalCollection<ProtobufIndexEntry>
    {
    }
}
