using Telviren.Interfaces;

namespace MovieMaker
{
    /// <summary>
    /// A part of a stream between an "in" and an "out" marker of the timeline, to be exported.
    /// </summary>
    public class StreamFragment : IStreamFragment
    {
        public StreamFragment(IStreamsTabTick @in, IStreamsTabTick @out)
        {
            In = @in;
            Out = @out;
        }

        public IStreamsTabTick In { get; private set; }

        public IStreamsTabTick Out { get; private set; }
    }
}
