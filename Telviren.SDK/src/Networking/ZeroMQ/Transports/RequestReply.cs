/*
 * Request/reply transport: each Grab waits 100 ms, sends the ASCII byte "1", blocks for the reply,
 * then deserializes it as a protobuf BaseType and queues it through OnNewBaseType. Exceptions are
 * printed and swallowed.
 */
using System;
using System.Text;
using Telviren.SDK.ProtocolBuffers;

namespace Telviren.SDK.Networking.ZeroMQ.Transports
{
    internal class RequestReply : BaseTransport
    {
        #region Methods

        public override void Grab()
        {
            try
            {
                System.Threading.Thread.Sleep(100);
                Console.WriteLine("Should not be used yet, use PublishSubscribe");
                Connection.Socket.Send(System.Text.Encoding.ASCII.GetBytes("1"));
                using (var ms = new System.IO.MemoryStream(Connection.Socket.Receive()))
                {
                    BaseType type = ProtoBuf.Serializer.Deserialize<BaseType>(ms);
                    OnNewBaseType(type);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
