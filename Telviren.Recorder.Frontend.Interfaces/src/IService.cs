/*
 * Disposable application service with an Initialize step, listed by IApplication.Services.
 */
using System;

namespace Telviren.Recorder.Frontend.Interfaces
{
	public interface IService : IDisposable
	{
		void Initialize();
	}
}
