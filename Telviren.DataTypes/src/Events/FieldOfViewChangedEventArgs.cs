/*
 * Carries a new field-of-view value as event data; the constructor sets it once and it stays
 * read-only afterward.
 */
namespace Telviren.DataTypes.Events
{
  using Telviren.Interfaces.Events;

  public class FieldOfViewChangedEventArgs : IFieldOfViewChangedEventArgs
  {
    #region ctr
    public FieldOfViewChangedEventArgs(double f)
    {
      FOV = f;
    }
    #endregion

    #region IFieldOfViewChangedEventArgs
    public double FOV { get; private set; }
    #endregion
  }
}
