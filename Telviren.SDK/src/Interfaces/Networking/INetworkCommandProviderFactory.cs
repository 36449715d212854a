namespace Telviren.SDK.Interfaces.Networking
{   
    /// <summary>
    /// Factory interface for ze Factory of Rhône. 
    /// </summary>
    public interface INetworkCommandProviderFactory
    {
        /// <summary>
        /// Creates a connection to the url and passes it back as a connected instance of INetworkCommandProvider. 
        /// </summary>
        /// <returns>The create.</returns>
        /// <param name="url">URL.</param>
        INetworkCommandProvider Create(string url);
    }

}
