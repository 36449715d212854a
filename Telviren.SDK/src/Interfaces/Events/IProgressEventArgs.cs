/*
 * Reports progress as a message plus integer Completed and Total counts.
 */
namespace Telviren.SDK.Interfaces.Events
{
    public interface IProgressEventArgs : IEventArgs
    {
        string Message { get; }
        int Completed { get; }
        int Total { get; }
    }
}
