namespace Telviren.Recorder.ControlMessages
{
	/// <summary>
	/// Level of a recorder log message, least severe first; the recorder publishes each message
	/// under the topic "log-" and the lowercase name.
	/// </summary>
	public enum LogVerbosity
	{
		Trace = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Fatal = 5
	}
}
