/*
 * Carries a ProgramState value as event data; the constructor sets it once and the interface
 * exposes it read-only.
 */
namespace Telviren.DataTypes.Events
{
  using Telviren.Interfaces.Events;

  public class ProgramStateChangedEventArgs : IProgramStateChangedEventArgs
  {
    #region ctr
    public ProgramStateChangedEventArgs(ProgramState state)
    {
      State = state;
    }
    #endregion

    #region IProgramStateChangedEventArgs
    public ProgramState State { get; private set; }
    #endregion
  }
}
