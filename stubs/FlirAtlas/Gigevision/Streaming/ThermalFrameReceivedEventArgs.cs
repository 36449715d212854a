// Stand-in for the FLIR Atlas SDK (Flir.Atlas.Gigevision.Streaming): a new thermal frame arrived.
using System;

namespace Flir.Atlas.Gigevision.Streaming
{
  public class ThermalFrameReceivedEventArgs : EventArgs
  {
  }
}
