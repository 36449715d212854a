namespace Telviren.Recorder.Frontend.Interfaces
{
	/// <summary>
	///   Extends the ITabFactory interface to create tabs for usage for full screen presentation.
	/// </summary>
	public interface IFullScreenTabFactory : ITabFactory
	{
		/// <summary>
		///   Creates a tab for the full screen presentation.
		/// </summary>
		/// <param name="application"> The application. </param>
		/// <param name="dockedPresenter"> The presenter for an equivalent tab that is currently no shown. </param>
		ITab CreateTabForFullScreen(IApplication application, ITabPresenter dockedPresenter);
	}
}
