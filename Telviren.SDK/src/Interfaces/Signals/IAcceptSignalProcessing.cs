namespace Telviren.SDK.Interfaces.Signals
{
    /// <summary>
    /// Something that processing steps can be run on.
    /// </summary>
    public interface IAcceptSignalProcessing
    {
        /// <summary>
        /// Runs the processing step on this object.
        /// </summary>
        void Accept(IVisitorSignalProcessing processor);
    }
}
