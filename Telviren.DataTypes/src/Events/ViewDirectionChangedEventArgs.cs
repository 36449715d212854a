/*
 * Carries roll, pitch and yaw angles as event data; the constructor takes roll first, then pitch,
 * then yaw, and the values cannot change afterward.
 */
namespace Telviren.DataTypes.Events
{
  using Telviren.Interfaces.Events;

  public class ViewDirectionChangedEventArgs : IViewDirectionChangedEventArgs
  {
    #region ctr
    public ViewDirectionChangedEventArgs(double roll, double pitch, double yaw)
    {
      Pitch = pitch;
      Yaw = yaw;
      Roll = roll;
    }
    #endregion

    #region IViewDirectionChangedEventArgs Members
    public double Pitch { get; private set; }
    public double Yaw { get; private set; }
    public double Roll { get; private set; }
    #endregion
  }
}
