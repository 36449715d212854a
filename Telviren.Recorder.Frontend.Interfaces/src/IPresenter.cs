namespace Telviren.Recorder.Frontend.Interfaces
{
	/// <summary>
	/// Base for all presenters; each has access to the application and can be closed.
	/// </summary>
	public interface IPresenter
	{
		IApplication Application { get; }
		void Close();
	}

	/// <summary>
	///   Provides a base interface for all presenters which uses the specific <see cref="IView" />-Interface as their Type.
	/// </summary>
	public interface IPresenter<TView> : IPresenter where TView : IView
	{
		/// <summary>
		///   Gets the <see cref="View" /> of this Presenter.
		/// </summary>
		TView View { get; }
	}
}
