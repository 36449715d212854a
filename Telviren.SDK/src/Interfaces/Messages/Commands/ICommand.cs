namespace Telviren.SDK.Interfaces.Messages.Commands
{
    /// <summary>
    /// Base type for the commands a message carries.
    /// </summary>
    public interface ICommand
    {
    }
}
