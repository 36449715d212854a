using System;

namespace Telviren.Recorder.Frontend.Interfaces
{
	/// <summary>
	/// View raising Load and Initialized events and linked to its presenter.
	/// </summary>
	public interface IView
	{
		event EventHandler Load;
		event EventHandler Initialized;

		IPresenter Presenter { get; }
	}
}
