/*
 * A device's clock readings as a list of times, plus a settable leading flag.
 */
using System.Collections.Generic;

namespace Telviren.SDK.Interfaces.Signals
{
	public interface IHardwareClock
	{
        string Device { get; }
        List<IHardwareTime> Time { get; }
        bool Leading { set; get; }
	}
}
