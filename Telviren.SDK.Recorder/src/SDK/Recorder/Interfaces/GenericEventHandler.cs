namespace Telviren.SDK.Recorder.Interfaces
{
	/// <summary>
	/// Handler of the recorder client's events, whose arguments are interfaces rather than
	/// EventArgs classes.
	/// </summary>
	public delegate void GenericEventHandler<T>(object sender, T e);
}
