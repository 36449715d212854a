/*
 * Drives an OpenGL context from its own render thread, which works through a queue of
 * WindowGLStates commands so that other threads only enqueue work. CreateHandle builds the context
 * on the caller's thread under the handle lock and picks a frame-buffer or back-buffer strategy
 * from the reported GL version. It then seeds the queue. The loop waits on the ready event, takes
 * one state per pass under the same lock and hands it to the chosen IOffscreen, which calls the
 * subclass's abstract hooks. Screenshots and Dispose go through the same queue and block on an
 * event or a thread join until the render thread has acted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using Telviren.SDK.Interfaces;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;

namespace Telviren.SDK.Views.Window
{
	using System.Drawing.Imaging;

	using Telviren.SDK.Utils.OpenGL;

	using PixelFormatType = Telviren.SDK.Decoding.Interfaces.Media.PixelFormatType;

	public abstract class WindowOffScreenBase : IGLWindow
	{
		#region Non-recyclable objects

		private const string _NAME = "Thread::WindowOffScreenBase::";

		/// <summary>
		/// This objects are created once a new drawing context is initialized because they are not recyclable.
		/// This means that subclasses should check each time they want to use this two fields if they've been already initialized
		/// </summary>
		private IWindowInfo _windowInfo;

		private IGraphicsContext _graphicsContext;

		#endregion

		/// <summary>
		/// Guards the state queue and the context; the render thread, CreateHandle, AddState and
		/// Dispose all take it, and subclasses can take it through TryLock, Lock and Release.
		/// </summary>
		private readonly object _windowHandleLock;

		/// <summary>
		/// Gates the render loop: while it is reset the loop blocks in Wait, so it stays reset
		/// until a context is ready.
		/// </summary>
		private readonly ManualResetEventSlim _windowReadyEvent;

		/// <summary>
		/// Pending commands for the render thread; AddState keeps at most one copy of each state in
		/// it.
		/// </summary>
		private readonly Queue<WindowGLStates> _state;

		[CLSCompliant(false)]
		protected readonly Thread _renderThread;

		private bool _quit;

		/// <summary>
		/// True until the first InitializeContext, which queues INIT once; later contexts queue
		/// RENDER in its place.
		/// </summary>
		private bool _firsttime;

		/// <summary>
		/// Parsed from the GL version string in StateMakeCurrent and used by CreateHandle to choose
		/// the off-screen strategy.
		/// </summary>
		private int _major, _minor;

		/// <summary>
		/// Static, so LoadAll runs once per process, however many windows are created.
		/// </summary>
		private static object _sLock = new object();

		private static bool _sloaded;
		private IOffscreen _offScreen;

		private bool _disposed;

		public WindowOffScreenBase() : this(new Size(4096, 2160))
		{
		}

		private Size _backBufferSize = new Size(1, 1);

		private Size _renderSize = new Size(1, 1);

		/// <summary>
		/// Size requested by Resize; it becomes _renderSize only when the render thread runs
		/// UPDATE, so Size never changes in the middle of a frame.
		/// </summary>
		private Size _tempSize = new Size(1, 1);

		private int _fps = 60;

		private readonly Stopwatch _fpsTimer = new Stopwatch();

		public WindowOffScreenBase(Size size)
		{
			// An empty size here makes CreateHandle derive the back buffer from the GL maximum
			// texture size.
			_tempSize = _backBufferSize = _renderSize = size;

			_windowHandleLock = new object();

			_windowReadyEvent = new ManualResetEventSlim(false);

			_state = new Queue<WindowGLStates>();

			// No-op placeholder, so states that run before CreateHandle do nothing.
			_offScreen = new DummyOffScreen();
			this.OffScreenImageDelegate = null;
			_firsttime = true;
			_quit = false;
			// The thread starts at once but blocks on _windowReadyEvent until a handle is created.
			_renderThread = new Thread(this.Loop);
			_renderThread.Name = _NAME + this;
			_renderThread.Start();
		}

		public int FramesPerSecond
		{
			get
			{
				return this._fps;
			}

			set
			{
				// Values outside 0..60 become 0, and 0 means the loop does not sleep between
				// frames.
				this._fps = value >= 0 && value <= 60 ? value : 0;
			}
		}

		public OffscreenImageDelegate OffScreenImageDelegate { private get; set; }

		protected IGraphicsContext GraphicsContext
		{
			get
			{
				return _graphicsContext;
			}
		}

		protected IWindowInfo WindowInfo
		{
			get
			{
				return _windowInfo;
			}
		}

		protected abstract void Init();

		protected abstract void PreRender();

		protected abstract void Render();

		protected abstract void Update(Size size);

		protected abstract void Upload();

		protected abstract void Exit();

		protected abstract void Images();

		/// <summary>
		/// Releases the render loop without building a context, so the current IOffscreen (the
		/// no-op placeholder until CreateHandle runs) handles the queue.
		/// </summary>
		public virtual void CreateHandleFromExistingContext(IntPtr contextHandle)
		{
			_windowReadyEvent.Set();
		}

		public virtual void CreateHandle(IntPtr windowHandle)
		{
			lock (_windowHandleLock)
			{
				// Keeps the loop blocked once this lock is released, until the new context and
				// queue are ready.
				this._windowReadyEvent.Reset();
				var mode = GraphicsMode.Default;
                _windowInfo = Utilities.CreateWindowsWindowInfo(windowHandle);
				this._graphicsContext = new GraphicsContext(mode, _windowInfo);
				this._graphicsContext.ErrorChecking = false;

				// Makes the context current on this thread so that the version can be read into
				// _major and _minor before the branch below.
				StateMakeCurrent(_windowInfo);
				if (this._backBufferSize == Size.Empty)
				{
					// Example: a maximum texture size of 8192 gives an 8192x4096 back buffer.
					var b = new int[1];
					GL.GetInteger(GetPName.MaxTextureSize, b);
					this._backBufferSize = new Size(b[0], b[0] / 2);
				}

				if (this._major >= 3)
				{
					// Releases the context from this thread so that the render thread can make it
					// current during MAKE_CURRENT.
					StateMakeCurrent(null);
					_offScreen = new FrameBufferContext(this);
				}
				else if (_major == 2 && this._minor >= 1)
				{
					this._graphicsContext.Dispose();
					// OpenTK 2.0 has neither an off-screen (pbuffer) context flag nor
					// GraphicsMode.OffScreenSize, so this context draws into the window's own
					// back buffer, which PbufferContext reads back.
					var flags = GraphicsContextFlags.Default;
					this._graphicsContext = new GraphicsContext(
						mode,
						_windowInfo,
						this._major,
						this._minor,
						flags);
					this._graphicsContext.ErrorChecking = false;
					_offScreen = new PbufferContext(this);
				}
				else
				{
					StateMakeCurrent(null);
					this._graphicsContext.Dispose();
					this._graphicsContext.ErrorChecking = false;
				}

				// Runs under the lock, so the loop cannot dequeue a half-built queue.
				InitializeContext();
				this._windowReadyEvent.Set();
			}
		}

		private void InitializeContext()
		{
			// Pending commands from an earlier context are dropped; the new context starts from
			// this fixed sequence.
			_state.Clear();
			_state.Enqueue(WindowGLStates.MAKE_CURRENT);
			_state.Enqueue(WindowGLStates.UPDATE);

			if (_firsttime)
			{
				_state.Enqueue(WindowGLStates.INIT);
				_firsttime = false;
			}
			else
			{
				_state.Enqueue(WindowGLStates.RENDER);
			}

			_state.Enqueue(WindowGLStates.UPLOAD);
		}

		#region Public methods

		/// <summary>
		/// Updates the image in two steps (calls update and upload methods)
		/// </summary>
		public void Update()
		{
			AddState(WindowGLStates.UPDATE);
		}

		public void Resize(Size size)
		{
			// Sizes larger than the back buffer in either dimension are ignored, because the
			// render target cannot grow past it. With the default 4096x2160, a request for
			// 1920x1080 is accepted, while 5000x1000 is ignored.
			if (size.Width <= this._backBufferSize.Width && size.Height <= this._backBufferSize.Height)
			{
				this._tempSize = size;
				AddState(WindowGLStates.UPDATE);
			}
		}

		public Size Size
		{
			get
			{
				return _renderSize;
			}
		}

		protected Size BackBufferSize
		{
			get
			{
				return _backBufferSize;
			}
		}

		/// <summary>
		/// Stops the timer, works out the rest of the frame budget, and restarts the timer for the
		/// next frame. Example: at 60 fps the budget is 1000/60 = 16 ms, so a frame that took 10 ms
		/// sleeps 6 ms, and one that took 20 ms sleeps 0.
		/// </summary>
		private int CalculateSleepTime()
		{
			var sleepTime = 0;

			// Give some free time for other uses
			this._fpsTimer.Stop();

			if (this._fps > 0)
			{
				sleepTime = System.Math.Max(1000 / this._fps - (int)this._fpsTimer.ElapsedMilliseconds, 0);
			}

			this._fpsTimer.Reset();
			this._fpsTimer.Start();

			return sleepTime;
		}

        private void Loop()
		{
			var state = WindowGLStates.SKIP;

			_fpsTimer.Start();

			var sleepTime = 0;
			// Now do the work
			while (_quit == false)
			{
				// Wait for initialization to complete
				this._windowReadyEvent.Wait(-1);

				// TryEnter, not lock, so the loop never blocks on CreateHandle; it just tries
				// again on the next pass.
				if (Monitor.TryEnter(_windowHandleLock))
				{
					try
					{
					// An empty queue yields SKIP, so idle passes do nothing.
					state = Dequeue();

					switch (state)
					{
						case WindowGLStates.MAKE_CURRENT:
							_offScreen.StateMakeCurrent();
							break;
						case WindowGLStates.INIT:
							_offScreen.StateInit();
							break;
						case WindowGLStates.RENDER:
							_offScreen.StatePreRender();
							_offScreen.StateRender();
							sleepTime = this.CalculateSleepTime();
							break;
						case WindowGLStates.UPDATE:
							// The pending size is applied here on the render thread, just before
							// the subclass sees it in Update.
							_renderSize = _tempSize;
							_offScreen.StateUpdate();
							break;
						case WindowGLStates.UPLOAD:
							_offScreen.StateUpload();
							break;
						case WindowGLStates.QUIT:
							_offScreen.StateQuit();
							break;
						case WindowGLStates.SCREEN_SHOT:
							_offScreen.StateScreenShot();
							break;
						case WindowGLStates.SCREEN_SHOTALPHA:
							_offScreen.StateScreenShotAlpha();
							break;
						case WindowGLStates.IMAGES:
							_offScreen.StateImages();
							break;
                        case WindowGLStates.OFFSCREEN_CALLBACK:							
							_offScreen.StatePreRender();
							_offScreen.StateRender();
							sleepTime = this.CalculateSleepTime();
							_offScreen.StateCallback();
							// Requeues itself, so once this state is added it repeats on each of
							// its turns, interleaved with any other queued states.
							_state.Enqueue(WindowGLStates.OFFSCREEN_CALLBACK);
							break;
						case WindowGLStates.SKIP:
							break;
					}
					}
					catch (Exception)
					{
					}
					finally
					{
						Monitor.Exit(_windowHandleLock);
					}
                    // The sleep runs outside the lock, so other threads can enqueue work during
                    // the frame pause.
                    Thread.Sleep(sleepTime);
                    sleepTime = 0;
				}
			}
            // After the loop ends, one queued QUIT is still handled, and the context is released
            // from the render thread.
            lock (_windowHandleLock)
            {
                try
                {
                    if (Dequeue() == WindowGLStates.QUIT)
                    {
                        _offScreen.StateQuit();
                    }
                }
                catch (Exception)
                {
                }

                if (this._graphicsContext != null)
                {
                    try
                    {
                        this._graphicsContext.MakeCurrent(null);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
		}

		#endregion

		#region OpenGL methods

		private void StateMakeCurrent(IWindowInfo windowInfo)
		{
			// Must run on the thread that will issue GL calls, since MakeCurrent binds the context
			// to the calling thread.
			try
			{
				this._graphicsContext.MakeCurrent(windowInfo);

				if (windowInfo != null)
				{

					lock (_sLock)
					{
						if (_sloaded == false)
						{
							this._graphicsContext.LoadAll();
							_sloaded = true;
						}
					}

					var version = GL.GetString(StringName.Version);

					// Reads single characters, so a version string starting "3.3" gives major 3
					// and minor 3.
					_major = int.Parse(version[0].ToString());
					_minor = int.Parse(version[2].ToString());
				}
			}
			catch (Exception)
			{
				// Prevent more crashes
				this._windowReadyEvent.Reset();
				// On failure, resetting the event parks the loop and clearing the queue drops
				// pending work until CreateHandle runs again.
				this._state.Clear();
			}
		}

		#endregion

		#region Screenshot methods

		public Bitmap ScreenShot()
		{
			// Reset before queuing, so only the event set for this request's capture can release
			// the wait below.
			_offScreen.ScreenshotResetEvent.Reset();
			AddState(WindowGLStates.RENDER);
			AddState(WindowGLStates.SCREEN_SHOT);

			// Waits up to three seconds; a timeout, for example when no context exists yet and the
			// placeholder never sets the event, returns a 1x1 bitmap.
			if (_offScreen.ScreenshotResetEvent.Wait(3000))
			{
				var b = this._offScreen.Screenshot;
				// GL rows start at the bottom, so the image is flipped vertically before a copy is
				// returned; the caller owns the clone, and the off-screen object keeps its own
				// bitmap.
				b.RotateFlip(RotateFlipType.Rotate180FlipX);
				return (Bitmap)b.Clone();
			}
			else
			{
				return new Bitmap(1, 1);
			}
		}

		public Bitmap ScreenShotAlpha()
		{
			_offScreen.ScreenshotResetEvent.Reset();
			AddState(WindowGLStates.RENDER);
			AddState(WindowGLStates.SCREEN_SHOTALPHA);

			if (_offScreen.ScreenshotResetEvent.Wait(3000))
			{
				var b = this._offScreen.Screenshot;
				b.RotateFlip(RotateFlipType.Rotate180FlipX);

				return (Bitmap)b.Clone();
			}
			else
			{
				return new Bitmap(1, 1);
			}
		}

		#endregion

		#region Textures methods

		/// <summary>
		/// Invoked on the render thread by StateQuit; it gives the subclass its Exit hook, then
		/// setting _quit ends the loop.
		/// </summary>
		private void Quit()
		{
			Exit();
			this._quit = true;
		}

		#endregion

		#region Disposing

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}

			if (disposing)
			{
				lock (_windowHandleLock)
				{
					this._state.Clear();
					this._state.Enqueue(WindowGLStates.QUIT);
					this._windowReadyEvent.Set();
				}

				// Set after QUIT is queued under the lock; a QUIT still queued is taken as the loop leaves;
				// Join then waits for the thread before the context is disposed.
				this._quit = true;

				// Wait for the thread to finish
				if (this._renderThread != null && this._renderThread.IsAlive)
				{
					this._windowReadyEvent.Set();
					this._renderThread.Join();
				}

				// Free managed resources
				this._offScreen.Screenshot.Dispose();
				this._offScreen.ScreenshotResetEvent.Dispose();

				// Dispose non-recyclable objects
				if (this._graphicsContext != null)
				{
					if (this._graphicsContext.IsCurrent)
					{
						this._graphicsContext.MakeCurrent(null);
					}

					this._graphicsContext.Dispose();
				}

				this._windowReadyEvent.Dispose();
			}

			this._disposed = true;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Returns false when the state is already pending, so repeated calls before the render
		/// thread catches up merge into one.
		/// </summary>
		protected bool AddState(WindowGLStates glstate)
		{
			lock (_windowHandleLock)
			{
				if (this._state.Contains(glstate) == false)
				{
					this._state.Enqueue(glstate);
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Callers must hold _windowHandleLock, since the queue itself is not synchronized.
		/// </summary>
		private WindowGLStates Dequeue()
		{
			var result = WindowGLStates.SKIP;

			if (_state.Count > 0)
			{
				result = _state.Dequeue();
			}

			return result;
		}

		protected bool TryLock()
		{
			return Monitor.TryEnter(_windowHandleLock);
		}

		protected void Lock()
		{
			Monitor.Enter(_windowHandleLock);
		}

		protected void Release()
		{
			Monitor.Exit(_windowHandleLock);
		}

		#endregion

		/// <summary>
		/// Stands in before a GL context exists. Every state is a no-op, and the screenshot event
		/// is never set.
		/// </summary>
		private class DummyOffScreen : IOffscreen
		{
			private readonly ManualResetEventSlim _screenshotResetEvent = new ManualResetEventSlim(false);

			public DummyOffScreen()
			{
				this.Screenshot = new Bitmap(1, 1);
			}

			#region IOffscreen Members

			public void StateMakeCurrent()
			{
			}

			public void StateInit()
			{
			}

			public void StatePreRender()
			{
			}

			public void StateRender()
			{
			}

			public void StateUpdate()
			{
			}

			public void StateUpload()
			{
			}

			public void StateQuit()
			{
			}

			public void StateScreenShot()
			{
			}

			public void StateScreenShotAlpha()
			{
			}

			public void StateImages()
			{
			}

			public void StateCallback()
			{
			}
			#endregion
			#region Private properties

			public ManualResetEventSlim ScreenshotResetEvent
			{
				get
				{
					return this._screenshotResetEvent;
				}
			}

			public Bitmap Screenshot { get; private set; }

			#endregion
		}

		/// <summary>
		/// Shared strategy that draws into the window's back buffer and swaps. Screenshots and
		/// callbacks read the front buffer after the swap.
		/// </summary>
		private abstract class OffScreenBase : IOffscreen
		{
			private readonly ManualResetEventSlim _screenshotResetEvent;

			private readonly WindowOffScreenBase _glWindow;

			public OffScreenBase(WindowOffScreenBase window)
			{
				this._screenshotResetEvent = new ManualResetEventSlim();
				this._glWindow = window;
				this.Screenshot = new Bitmap(1, 1);
			}

			#region Methods

			protected WindowOffScreenBase GLWindow
			{
				get
				{
					return _glWindow;
				}
			}

			public ManualResetEventSlim ScreenshotResetEvent
			{
				get
				{
					return this._screenshotResetEvent;
				}
			}

			#endregion

			#region IOffscreen functions

			/// <summary>
			/// Initializes the shader collection (if not initialized before) and sets the default values
			/// </summary>
			private void InitializeShaders()
			{
				if ((ShaderCollection.Initialized == false))
				{
					ShaderCollection.Initialize();
					// Change the brightness to normal
					ShaderCollection.BrightnessShader.SetUniformFloat("brightness", 1.0f);
				}
			}

			public virtual void StateMakeCurrent()
			{
				GLWindow.StateMakeCurrent(GLWindow.WindowInfo);
			}

			public virtual void StateInit()
			{
				// Init the frame buffer to 0 to prevent drawing artifacts in Mac OS X.
				GL.ClearColor(Color.FromArgb(0, Color.Black));
				GL.Disable(EnableCap.DepthTest);
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

				// Usage of shaders to perform brightness and contrast operations. Supported from version 1.5
				var gLVersion = OpenGLUtils.GetVersion();
				// The shaders are set up only on GL 1.5 or later; older contexts go straight to
				// the subclass's Init.
				if (OpenGLUtils.IsSupported(gLVersion, 1, 5))
				{
					this.InitializeShaders();
				}

				GLWindow.Init();
			}

			public virtual void StatePreRender()
			{
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				GLWindow.PreRender();
			}

			public virtual void StateRender()
			{
				GLWindow.Render();
				SwapBuffers();
			}

			public virtual void StateUpdate()
			{
				GLWindow.Update(GLWindow.Size);
			}

			public virtual void StateUpload()
			{
				GLWindow.Upload();
				GL.Finish();
			}

			public virtual void StateQuit()
			{
				GLWindow.Quit();
			}

			public virtual void StateScreenShot()
			{
				this.Screenshot.Dispose();
				// Sized from the current render size, not the back buffer, so the capture matches
				// what was drawn.
				this.Screenshot = new Bitmap(GLWindow.Size.Width, GLWindow.Size.Height, PixelFormat.Format24bppRgb);
				BitmapData data = this.Screenshot.LockBits(new Rectangle(0, 0, this.Screenshot.Width, this.Screenshot.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

				// The front buffer holds the frame that StateRender has just swapped in; reading
				// then switches back to the back buffer for later drawing.
				GL.ReadBuffer(ReadBufferMode.Front);
				GL.ReadPixels(0, 0, this.Screenshot.Width, this.Screenshot.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
				GL.ReadBuffer(ReadBufferMode.Back);
				GL.Finish();
				this.Screenshot.UnlockBits(data);

				this.ScreenshotResetEvent.Set();
			}

			public virtual void StateScreenShotAlpha()
			{
				this.Screenshot.Dispose();
				this.Screenshot = new Bitmap(GLWindow.Size.Width, GLWindow.Size.Height, PixelFormat.Format32bppArgb);
				BitmapData data = this.Screenshot.LockBits(new Rectangle(0, 0, this.Screenshot.Width, this.Screenshot.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

				GL.ReadBuffer(ReadBufferMode.Front);
				GL.ReadPixels(0, 0, this.Screenshot.Width, this.Screenshot.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
				GL.ReadBuffer(ReadBufferMode.Back);
				GL.Finish();
				this.Screenshot.UnlockBits(data);

				this.ScreenshotResetEvent.Set();
			}

			public virtual void StateImages()
			{
				GLWindow.Images();
			}

			public virtual void StateCallback()
			{
				// Four bytes per pixel; for example, a 1920x1080 render size needs 8,294,400 bytes
				// per callback.
				var drawedTexture = new byte[this.GLWindow.Size.Width * this.GLWindow.Size.Height * 4];
				GL.ReadBuffer(ReadBufferMode.Front);
				GL.ReadPixels<byte>(0, 0, this.GLWindow.Size.Width, this.GLWindow.Size.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, drawedTexture);
				GL.ReadBuffer(ReadBufferMode.Back);
				GL.Finish();

				if (this.GLWindow.OffScreenImageDelegate != null)
				{
					this.GLWindow.OffScreenImageDelegate.Invoke(this.GLWindow.Size.Width, this.GLWindow.Size.Height, drawedTexture, PixelFormatType.Rgba);
				}
			}
			#endregion

			private void SwapBuffers()
			{
				// Swaps only when the context is current on this thread; exceptions from the swap
				// are ignored.
				if (this.GLWindow.GraphicsContext != null && this.GLWindow.GraphicsContext.IsCurrent)
				{
					try
					{
						this.GLWindow.GraphicsContext.SwapBuffers();
					}
					catch
					{
						// Some systems raise an exception here, whatever we will never know why for now.
					}
				}
			}

			#region Properties

			public Bitmap Screenshot
			{
				get;
				protected set;
			}

			#endregion
		}

		/// <summary>
		/// Adds nothing to OffScreenBase; it is chosen for GL 2.1 to 2.x and renders through the
		/// window's back buffer.
		/// </summary>
		private class PbufferContext : OffScreenBase
		{
			public PbufferContext(WindowOffScreenBase window)
				: base(window)
			{
			}
		}

		/// <summary>
		/// Used for GL 3 and later: it draws into an off-screen framebuffer object instead of the
		/// window, so nothing is swapped.
		/// </summary>
		private class FrameBufferContext : OffScreenBase
		{
			private uint _osFrameBuffer;

			private uint _osRenderBuffer;

			public FrameBufferContext(WindowOffScreenBase window)
				: base(window)
			{
			}

			public override void StateMakeCurrent()
			{
				base.StateMakeCurrent();
				// Builds a fresh framebuffer each time the context is made current, because GL
				// objects belong to the context.
				InitBuffer();
			}

			public override void StateInit()
			{
				base.StateInit();
			}

			public override void StatePreRender()
			{
				// Skips the base clear; StateRender clears after binding the framebuffer, so the
				// clear reaches the right target.
				GLWindow.PreRender();
			}

			public override void StateRender()
			{
				// Bind the buffer to draw in it.
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);

				// Draw
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				GLWindow.Render();

				// Unbind the buffer
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
			}

			public override void StateQuit()
			{
				base.StateQuit();
				CleanUpBuffers();
				GLWindow.Quit();
			}

			public override void StateScreenShot()
			{
				this.Screenshot.Dispose();
				this.Screenshot = new Bitmap(GLWindow.Size.Width, GLWindow.Size.Height, PixelFormat.Format24bppRgb);
				BitmapData data = this.Screenshot.LockBits(new Rectangle(0, 0, this.Screenshot.Width, this.Screenshot.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

				// Sized from the padded GDI+ stride; for example, a width of 1001 gives 3003 bytes
				// per row, padded to 3004.
				byte[] pixels = new byte[data.Stride * this.Screenshot.Height];
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);
				GL.PixelStore(PixelStoreParameter.PackAlignment, 4);
				GL.ReadPixels<byte>(0, 0, this.Screenshot.Width, this.Screenshot.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, pixels);
				GL.Finish();
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);

				// GDI+ strides are padded to four bytes, as are the rows read with a pack
				// alignment of four, so this plain copy lines up.
				System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
				this.Screenshot.UnlockBits(data);

				this.ScreenshotResetEvent.Set();
			}

			public override void StateScreenShotAlpha()
			{
				this.Screenshot.Dispose();
				this.Screenshot = new Bitmap(GLWindow.Size.Width, GLWindow.Size.Height, PixelFormat.Format32bppArgb);
				BitmapData data = this.Screenshot.LockBits(new Rectangle(0, 0, this.Screenshot.Width, this.Screenshot.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

				// At 32 bits per pixel the stride equals width times 4, so no padding is needed.
				byte[] pixels = new byte[this.Screenshot.Width * this.Screenshot.Height * 4];
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);
				GL.ReadPixels<byte>(0, 0, this.Screenshot.Width, this.Screenshot.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, pixels);
				GL.Finish();
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);

				System.Runtime.InteropServices.Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
				this.Screenshot.UnlockBits(data);

				this.ScreenshotResetEvent.Set();
			}

			public void InitBuffer()
			{
				// Make sure no previous buffer exists
				CleanUpBuffers();

				// Generate a framebuffer and bind it.
				GL.GenFramebuffers(1, out _osFrameBuffer);
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);

				// Create a renderbuffer to draw in it and bind it to the frame buffer that we generated.
				GL.GenRenderbuffers(1, out _osRenderBuffer);
				GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, this._osRenderBuffer);
				// The storage uses the back-buffer size rather than the render size, which is why
				// Resize rejects larger sizes.
				GL.RenderbufferStorage(
					RenderbufferTarget.Renderbuffer,
					RenderbufferStorage.Rgba8,
					GLWindow.BackBufferSize.Width,
					GLWindow.BackBufferSize.Height);

				GL.FramebufferRenderbuffer(
					FramebufferTarget.Framebuffer,
					FramebufferAttachment.ColorAttachment0,
					RenderbufferTarget.Renderbuffer,
					this._osRenderBuffer);

				GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
			}

			private void CleanUpBuffers()
			{
				// Zero means no object exists, and resetting to zero makes repeat calls no-ops.
				if (this._osFrameBuffer > 0)
				{
					GL.DeleteFramebuffers(1, ref this._osFrameBuffer);
					this._osFrameBuffer = 0;
				}

				if (this._osRenderBuffer > 0)
				{
					GL.DeleteRenderbuffers(1, ref this._osRenderBuffer);
					this._osRenderBuffer = 0;
				}
			}

			public override void StateCallback()
			{
				byte[] drawedTexture = new byte[this.GLWindow.Size.Width * this.GLWindow.Size.Height * 4];

				// Reads straight from the framebuffer object, so the front buffer is not involved.
				GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);

				GL.ReadPixels<byte>(0, 0, this.GLWindow.Size.Width, this.GLWindow.Size.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, drawedTexture);

				if (this.GLWindow.OffScreenImageDelegate != null)
				{
					this.GLWindow.OffScreenImageDelegate.Invoke(this.GLWindow.Size.Width, this.GLWindow.Size.Height, drawedTexture, PixelFormatType.Rgba);
				}

				GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
			}
		}

		/// <summary>
		/// One method per queued state, plus the event and bitmap that let ScreenShot wait for the
		/// render thread and collect its result.
		/// </summary>
		public interface IOffscreen
		{
			void StateMakeCurrent();

			void StateInit();

			void StatePreRender();

			void StateRender();

			void StateUpdate();

			void StateUpload();

			void StateQuit();

			void StateScreenShot();

			void StateScreenShotAlpha();

			void StateImages();

			void StateCallback();

			ManualResetEventSlim ScreenshotResetEvent
			{
				get;
			}

			Bitmap Screenshot
			{
				get;
			}
		}
	}
}
