namespace Telviren.SDK.Interfaces.Networking
{
    /// <summary>
    /// Interface for a Network provider. 
    /// </summary>
    public interface INetworkImageProvider : IFrameImageProvider, INetworkStream
    {
        /// <summary>
        /// Begins receiving images.
        /// </summary>
        void Start();
        /// <summary>
        /// Ends receiving images.
        /// </summary>
        void Stop();

        /// <summary>
        /// Trys to connect to url passed in constructor. 
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        bool IsConnected { get; }            	    	
    }   
}
