/*
 * Carries event data for a frame change: a global and a local frame index, both fixed by the
 * constructor and read-only afterward.
 */
namespace Telviren.DataTypes.Events
{
  using Telviren.Interfaces.Events;

  public class FrameChangedEventArgs : IFrameChangedEventArgs
  {
    #region ctr

    public FrameChangedEventArgs(int globalIndex, int localIndex)
    {
      GlobalFrameIndex = globalIndex;
      LocalFrameIndex = localIndex;
    }

    #endregion

    #region IFrameChangedEventArgs

    public int GlobalFrameIndex { get; private set; }
    public int LocalFrameIndex { get; private set; }

    #endregion
  }
}
