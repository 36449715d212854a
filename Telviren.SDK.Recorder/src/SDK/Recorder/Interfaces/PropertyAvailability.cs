namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// When a grabber property can be set; the values are those of the control messages'
	/// PropertyAvailability, which is cast to this.
	/// </summary>
	public enum PropertyAvailability
	{
		Normal = 0,
		ReadWrite = 1,
		WriteOnly = 2,
		Runtime = 3,
		Unavailable = 4
	}
}
