/*
 * Transport strategies own start, stop and grab steps over a ZeroMQ connection and report BaseType
 * messages through NewMessage.
 */
using Telviren.SDK.ProtocolBuffers; 
using System;

namespace Telviren.SDK.Networking.ZeroMQ.Transports
{
    public delegate void NewBaseType(object sender, BaseType type);

    /// <summary>
    /// Interface for all transports strategy implementations.
    /// </summary>
    interface ITransportStrategy : IDisposable
    {
        IZeroMQConnection Connection { get; set; }

        event NewBaseType NewMessage;

        void Start ();

        void Stop ();

        void Grab ();

    }

}
