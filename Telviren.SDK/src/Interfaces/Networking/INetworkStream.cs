/*
 * Network stream contract: open and close by URL, with each received message delivered through
 * NetworkStreamMessageEvent wrapped in INetworkStreamMessageArgs.
 */
using System;

namespace Telviren.SDK.Interfaces.Networking
{    
    /// <summary>
    /// Does most of the connection logic for zmq.
    /// 
    /// 
    /// 
    /// </summary>
    public interface INetworkStream : IDisposable
    {          
        event NewNetworkStreamMessage NetworkStreamMessageEvent;
        /// <summary>
        /// Takes the URL directly, unlike the Legacy variant's OpenStream.
        /// </summary>
        void Open(string url);
        void Close();   		        	    
    }

    public interface INetworkStreamMessageArgs
    {
        INetworkStreamMessage Message { get; set;}
    }

    public delegate void NewNetworkStreamMessage(object sender, INetworkStreamMessageArgs message);
}
