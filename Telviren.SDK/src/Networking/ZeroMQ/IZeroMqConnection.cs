using NetMQ;
using System;

namespace Telviren.SDK.Networking.ZeroMQ
{
    /// <summary>
    /// Interface to specifiy methods for a connection
    /// </summary>
    interface IZeroMQConnection
    {
        /// <summary>
        /// Address to connect to.
        /// </summary>
        string Url { get; set; }
        /// <summary>
        /// Kind of socket to open.
        /// </summary>
        SocketType SocketType { get; set; }
        /// <summary>
        /// True while the socket is open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Sets url and type and calls connect method.
        /// </summary>
        /// <returns><c>true</c>, if connect was successful, <c>false</c> otherwise.</returns>
        /// <param name="url">URL.</param>
        /// <param name="type">Type.</param>
        bool Open(string url, SocketType type);

        /// <summary>
        /// Connect with set url, type
        /// </summary>
        bool Open();

        /// <summary>
        /// close than open
        /// </summary>
        void Reconnect();

        /// <summary>
        /// Closes the socket.
        /// </summary>
        void Close();

        /// <summary>
        /// Underlying NetMQ socket; it is meaningful only while IsOpen is true.
        /// </summary>
        NetMQSocket Socket { get; }
    }
}
