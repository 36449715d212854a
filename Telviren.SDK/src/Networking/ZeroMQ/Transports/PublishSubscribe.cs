/*
 * Subscriber transport that reads protobuf-encoded BaseType frames from the connection's NetMQ
 * socket. Each Grab attaches a ReceiveReady handler, polls once for up to three seconds and
 * detaches the handler in finally, so handlers never pile up across calls. A received frame is
 * deserialized and queued per source through OnNewBaseType. Exceptions are written to the console
 * and swallowed.
 */
using System;
using Telviren.SDK.ProtocolBuffers;
using NetMQ;
using ProtoBuf;

namespace Telviren.SDK.Networking.ZeroMQ.Transports
{
    internal class PublishSubscribe : BaseTransport
    {
        #region Constructors

        public PublishSubscribe()
        {

        }
        #endregion

        #region Fields

        /// <summary>
        /// 3000 ms, the longest one Grab call waits for data.
        /// </summary>
        private static readonly TimeSpan TIMEOUT = new TimeSpan (TimeSpan.TicksPerMillisecond * 3000);
        #endregion

        #region Methods

        /// <summary>
        /// Runs during Poll, on the thread that called Grab, so decoding and queuing happen on that
        /// thread.
        /// </summary>
        private void Socket_ReceiveReady(object sender, NetMQSocketEventArgs e)
        {
            byte[] bytes = Connection.Socket.Receive();
            if (bytes != null)
            {
                using (var ms = new System.IO.MemoryStream(bytes))
                {
                    BaseType type = ProtoBuf.Serializer.Deserialize<BaseType>(ms);
                    OnNewBaseType(type);
                }
            }
        }

        public override void Grab()
        {
            try
            {
                Connection.Socket.ReceiveReady += Socket_ReceiveReady;
                // Waits up to TIMEOUT for the socket to become ready, raising ReceiveReady if it
                // does.
                Connection.Socket.Poll(TIMEOUT);
            }
            catch(Exception ex)
            {
                Console.WriteLine("Error msg"+ ex);
            }
            finally
            {
                Connection.Socket.ReceiveReady -= Socket_ReceiveReady;
            }

        }
        #endregion
    }
}
