using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    public partial class NoMuxSignalMuxing : IVisitorSignalProcessing
    {
        /// <summary>
        /// Set only by the constructors; false unless the verbose overload is used.
        /// </summary>
        private readonly bool _verbose;

        public NoMuxSignalMuxing()
        {
            _verbose = false;
        }

        public NoMuxSignalMuxing(bool verbose)
        {
            _verbose = verbose;
        }
    }
}
