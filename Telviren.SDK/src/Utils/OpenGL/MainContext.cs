/*
 * Keeps a process-wide MainContext instance behind a static lock, along with fields for an OpenTK
 * graphics context and its window info. CreateInstance replaces the instance under the lock.
 * GetInstance returns null until a CreateInstance call has completed, because it checks the
 * _instanceCreated flag before taking the lock and reading the instance.
 */
using System;



using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace Telviren.SDK.Utils.OpenGL
{
    public class MainContext:IDisposable
    {
        private static object _lockobject = new object();
        private static bool _instanceCreated = false;
        private static MainContext _instance = null;

        private IGraphicsContext _graphicsContext;

        private IWindowInfo _windowInfo;

        private bool _disposed;

        #region Constructor
        private MainContext()
        {
        }
        #endregion

        #region Methods
        
        #region Private Methods
        
        /// <summary>
        /// Builds window info from a native handle and creates a context with the default graphics
        /// mode. It makes the context current so LoadAll can load the GL entry points, then
        /// releases it from the calling thread with MakeCurrent(null).
        /// </summary>
        private void CreateContext(IntPtr handle)
		{
            _windowInfo = Utilities.CreateWindowsWindowInfo(handle);
		    _graphicsContext= new GraphicsContext(GraphicsMode.Default,_windowInfo);
		    _graphicsContext.MakeCurrent(_windowInfo);
		    _graphicsContext.LoadAll();
            _graphicsContext.MakeCurrent(null);
		}

        /// <summary>
        /// _disposed makes repeated calls do nothing. The graphics context is disposed only on the
        /// disposing path, and only if one was created.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_graphicsContext != null)
                    _graphicsContext.Dispose();
            }

            _disposed = true;
        }

        #endregion

        #region Public Methods
        public static void CreateInstance(IntPtr windowHandle)
        {
            lock (_lockobject)
            {
                // The flag is lowered while the new instance is assigned and raised afterwards.
                // All of this happens inside the lock that GetInstance also takes when reading
                // _instance.
                _instanceCreated = false;
                _instance = new MainContext();
                _instanceCreated = true;
            }
            
        }

        public static MainContext GetInstance()
        {
            MainContext instance = null;
            if (_instanceCreated)
            {
                lock (_lockobject)
                {
                    instance = _instance;
                }
            }

            return instance;
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #endregion
    }
}
