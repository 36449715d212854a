namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Hands out commands as they come in.
    /// </summary>
    public interface ICommandProvider
    {
        /// <summary>
        /// Raised with the commands of one received message.
        /// </summary>
        event NewCommandsEventHandler NewCommandsEvent;
    }
}
