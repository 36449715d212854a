namespace Telviren.SDK.Interfaces.Networking
{
    /// <summary>
    /// Command source that reads from a network stream.
    /// </summary>
    public interface INetworkCommandProvider : ICommandProvider, INetworkStream
    {
        /// <summary>
        /// Begins receiving commands.
        /// </summary>
        void Start();

        /// <summary>
        /// Ends receiving commands.
        /// </summary>
        void Stop();

        /// <summary>
        /// Trys to connect to url passed in constructor. 
        /// </summary>
        /// <value><c>true</c> if this instance is connected; otherwise, <c>false</c>.</value>
        bool IsConnected { get; }
    }  
}
