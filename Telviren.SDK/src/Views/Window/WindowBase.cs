/*
 * Runs an OpenGL context on a dedicated render thread that is driven by a queue of WindowGLStates,
 * and derived classes supply the work for each state through the abstract hooks. The constructor
 * starts the thread, which blocks until CreateHandle or CreateHandleFromExistingContext builds the
 * context and queues MAKE_CURRENT, UPDATE, INIT or RENDER, and UPLOAD. Callers on other threads
 * only enqueue states (Resize, Update, ScreenShot) under _windowHandleLock. The loop dequeues one
 * state per pass. Once RENDER runs it re-queues itself, so rendering continues alongside any other
 * queued states until Dispose queues QUIT and joins the thread.
 */
using Telviren.SDK.Interfaces;
using Telviren.SDK.Utils.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using Point = System.Drawing.Point;


namespace Telviren.SDK.Views.Window
{

    /// <summary>
    /// Houses all OpenGL relevant logic (i.e. initialization, rendering, updating, etc). This allows for 
    /// Multi Threaded applications. Indeed the Render Loop is within a seperate thread.
    /// Additionally it can take a screenshot of the current window and give mouse interaction.
    /// </summary>
    public abstract class WindowBase : IWindow, IGLWindow, IDisposable, IMouseMove
    {
        #region globals

        /// <summary>
        /// Name prefix for Threads
        /// </summary>
        private const string _NAME = "Thread::WindowBase::";

        /// <summary>
        /// Some magic number for the FPS of the rendering of the DisplayPanel
        /// </summary>
        private const int FPS = 17;    // some magic number to provide reasonable frame rate, this number is the number of fps.

        /// <summary>
        /// Milliseconds the render loop sleeps after each pass. This caps the loop at roughly 100
        /// passes per second, and with only RENDER queued that is also the upper bound on frames
        /// per second.
        /// </summary>
        private const int SLEEPTIME = 10;

        /// <summary>
        /// Graphic Information
        /// </summary>
        private IWindowInfo _windowInfo;

        /// <summary>
        /// Graphic Context
        /// </summary>
        private IGraphicsContext _graphicsContext;

        /// <summary>
        /// Guards the state queue and context creation. The render loop only tries to take this
        /// lock, so while a caller holds it (including through Lock or TryLock in derived classes)
        /// the loop skips passes instead of blocking.
        /// </summary>
        private object _windowHandleLock = new object();
        /// <summary>
        /// Manual-reset gate for the render loop. It stays unset until a context exists, so the
        /// loop waits at WaitOne; afterwards it stays set so the loop runs freely, and
        /// StateMakeCurrent resets it on failure.
        /// </summary>
        private ManualResetEvent _windowReadyEvent = new ManualResetEvent(false);

        protected Thread _renderThread;
        /// <summary>
        /// Set by StateQuit or Dispose to end the loop; the render thread reads it without a lock.
        /// </summary>
        private bool _quit = false;
        /// <summary>
        /// Makes only the first context creation queue INIT; later recreations queue RENDER
        /// instead.
        /// </summary>
        private bool _firsttime = true;
        private bool _disposed = false;

        /// <summary>
        /// Current State
        /// </summary>
        private Queue<WindowGLStates> _state = new Queue<WindowGLStates>();

        /// <summary>
        /// Current BackGroundColor 
        /// </summary>
        private Color _clearColor = Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// Current Size
        /// </summary>
        private Size _currentSize = new Size(1, 1);
        /// <summary>
        /// Screenshot target, replaced on every SCREEN_SHOT and handed to callers of ScreenShot;
        /// Dispose disposes whichever instance is current.
        /// </summary>
        private Bitmap _screenshot;
        /// <summary>
        /// Signalled by StateScreenShot so ScreenShot knows the bitmap has been filled.
        /// </summary>
        private ManualResetEvent _screenshotResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// OpenGL version digits parsed in StateMakeCurrent.
        /// </summary>
        private int _major = 0, _minor = 0;
        #endregion

        /// <summary>
        /// Each hook runs on the render thread while the loop holds _windowHandleLock: Init for
        /// INIT, PreRender then Render for RENDER, Update for UPDATE, Upload for UPLOAD, Exit for
        /// QUIT and Images for IMAGES.
        /// </summary>
        protected abstract void Init();
        protected abstract void PreRender();
        protected abstract void Render();
        protected abstract void Update(Size size);
        protected abstract void Upload();
        protected abstract void Exit();
        protected abstract void Images();

        #region constructor destructor
        /// <summary>
        /// Creates a WindowBase and starts its render thread
        /// </summary>
        public WindowBase()
        {
            // The thread starts before derived constructors finish, but it waits on
            // _windowReadyEvent until a handle is created, so no hook runs early.
            _renderThread = new Thread(Loop);
            _renderThread.Name = _NAME + this;
            _renderThread.Start();
        }

        protected IGraphicsContext GraphicsContext { get { return _graphicsContext; } }
        protected IWindowInfo WindowInfo { get { return _windowInfo; } }

        #endregion

        #region public methods


        /// <summary>
        /// Creates a windows handle from the given context handle.
        /// Waits until CreateHandle is finished.
        /// </summary>
        /// <param name="contextHandle"></param>
        public virtual void CreateHandleFromExistingContext(IntPtr contextHandle)
        {

            lock (_windowHandleLock)
            {
                // Reset first so the loop pauses while the context is replaced; the Set at the end
                // releases it again.
                _windowReadyEvent.Reset();
                // Window info is created for a null window handle, because the context comes from
                // the caller's handle instead.
                _windowInfo = Utilities.CreateWindowsWindowInfo(IntPtr.Zero);
                _graphicsContext = new GraphicsContext(new ContextHandle(contextHandle), WindowInfo);
                _graphicsContext.ErrorChecking = false;
                _graphicsContext.VSync = true;
                // Replaces whatever was queued with the start-up sequence.
                InitializeContext();
                _windowReadyEvent.Set();
            }
        }

        /// <summary>
        /// Creates the window handle from the given window handle
        /// Waits until the Creation is ready.
        /// </summary>
        /// <param name="windowHandle"></param>
        public virtual void CreateHandle(IntPtr windowHandle)
        {
            lock (_windowHandleLock)
            {

                _windowReadyEvent.Reset();
                _windowInfo = Utilities.CreateWindowsWindowInfo(windowHandle);
                var graphicsMode = new GraphicsMode(new ColorFormat(8, 8, 8, 8), 16, 0, 0, ColorFormat.Empty);
                _graphicsContext = new GraphicsContext(GraphicsMode.Default, WindowInfo);
                _graphicsContext.ErrorChecking = false;
                InitializeContext();
                _windowReadyEvent.Set();
            }
        }


        /// <summary>
        /// Creates the State necessary for the OpenGL Context to initialize.
        /// </summary>
        private void InitializeContext()
        {
            // Clearing drops pending states so the sequence starts from MAKE_CURRENT. For example,
            // the first call queues MAKE_CURRENT, UPDATE, INIT, UPLOAD, and a later one queues
            // MAKE_CURRENT, UPDATE, RENDER, UPLOAD.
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
                // On recreation INIT is not repeated, and RENDER restarts the self-renewing render
                // cycle directly.
                _state.Enqueue(WindowGLStates.RENDER);
            }

            _state.Enqueue(WindowGLStates.UPLOAD);
        }


        /// <summary>
        /// Changes the Size of the Window and adds the 
        /// necessary States to update the current window with the new
        /// window size.
        /// </summary>
        /// <param name="NewSize">The New Size of the window</param>
        public virtual void Resize(Size NewSize)
        {
            // Only the stored size changes here; the viewport follows when the render thread runs
            // UPDATE.
            _currentSize = NewSize;
            this.AddState(WindowGLStates.UPDATE);
        }

        public void Update()
        {
            AddState(WindowGLStates.UPDATE);
        }

        /// <summary>
        /// Gives the current size of the window
        /// </summary>
        public Size Size
        {
            get { return _currentSize; }
        }



        #endregion
        #region dispose


        /// <summary>
        /// Disposes the render thread. The other conrols is disposed by the WinFormsViewer. Use dispose for your own objects.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                // dispose me
                lock (_windowHandleLock)
                {
                    // Replacing the queue with QUIT makes the loop's next pass run Exit on the
                    // render thread.
                    _state.Clear();
                    _state.Enqueue(WindowGLStates.QUIT);
                    // Setting the gate lets a loop still waiting for a context wake up and see the
                    // quit request.
                    _windowReadyEvent.Set();
                }
                // Also ends the loop directly, in case it leaves before dequeuing QUIT; the loop
                // then runs StateQuit itself while QUIT is still queued.
                _quit = true;
                _windowReadyEvent.Set();
                // Joining before disposing the events and the context keeps the render thread from
                // touching them after disposal.
                if (_renderThread != null && _renderThread.IsAlive) _renderThread.Join();
                if (_screenshot != null) _screenshot.Dispose();
                _screenshotResetEvent.Dispose();
                _windowReadyEvent.Dispose();
                if (_graphicsContext != null)
                {
                    // Detaches the context from the current thread before disposing it.
                    if (_graphicsContext.IsCurrent) _graphicsContext.MakeCurrent(null);
                    _graphicsContext.Dispose();
                }
            }
            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Enqueues a state unless it is already waiting, so repeated requests collapse into one.
        /// For example, three Resize calls before the loop runs produce a single UPDATE, which
        /// reads the latest size. Always returns true.
        /// </summary>
        protected bool AddState(WindowGLStates glstate)
        {
            lock (_windowHandleLock)
            {
                if (!_state.Contains(glstate)) _state.Enqueue(glstate);
            }
            return true;
        }




        #region Loop
        /// <summary>
        /// Renderthread loop. 
        /// Do not use locks here. 
        /// </summary>
        private void Loop()
        {
            WindowGLStates state = WindowGLStates.SKIP;
            while (!_quit)
            {
                _windowReadyEvent.WaitOne(-1);
                // TryEnter keeps the render thread from ever blocking on the lock; if a caller
                // holds it, this pass is skipped and retried after the sleep.
                if (Monitor.TryEnter(_windowHandleLock))
                {
                    try
                    {
                    // Dequeue yields SKIP when the queue is empty, so an idle loop just sleeps.
                    state = Dequeue();
                    switch (state)
                    {
                        case WindowGLStates.MAKE_CURRENT:
                            StateMakeCurrent();
                            break;
                        case WindowGLStates.INIT:
                            StateInit();
                            break;
                        // StatePreRender re-queues RENDER behind any other waiting states, which
                        // keeps frames coming.
                        case WindowGLStates.RENDER:
                            StatePreRender();
                            StateRender();
                            break;
                        case WindowGLStates.UPDATE:
                            StateUpdate();
                            break;
                        case WindowGLStates.UPLOAD:
                            StateUpload();
                            break;
                        case WindowGLStates.QUIT:
                            StateQuit();
                            break;
                        case WindowGLStates.SCREEN_SHOT:
                            StateScreenShot();
                            break;
                        case WindowGLStates.IMAGES:
                            StateImages();
                            break;
                        case WindowGLStates.OFFSCREEN_CALLBACK:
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
                }
                // The sleep happens outside the lock, which gives other threads a chance to take
                // it.
                System.Threading.Thread.Sleep(SLEEPTIME);
            }

            lock (_windowHandleLock)
            {
                try
                {
                    // Runs Exit when the loop ended through _quit before the queued QUIT was
                    // processed.
                    if (_state.Contains(WindowGLStates.QUIT)) StateQuit();
                }
                catch (Exception)
                {
                }
                // Detaches the context from the render thread so it can be disposed from another
                // thread.
                if (_graphicsContext != null && _graphicsContext.IsCurrent) _graphicsContext.MakeCurrent(null);
            }
        }

        private WindowGLStates Dequeue()
        {
            WindowGLStates state = WindowGLStates.SKIP;
            if (_state.Count > 0) state = _state.Dequeue();
            return state;
        }

        private void StateMakeCurrent()
        {
            string value;
            try
            {
                _graphicsContext.MakeCurrent(_windowInfo);
                // LoadAll runs once per process across all windows, because the lock and the flag
                // are static and shared by every instance.
                lock (_sLock)
                {
                    if (!_sloaded)
                    {
                        _graphicsContext.LoadAll();
                        _sloaded = true;
                    }
                }
                // The version string starts with "major.minor", so only the characters at
                // positions 0 and 2 are read; for example, "4.6.0" gives major 4 and minor 6.
                value = GL.GetString(StringName.Version);
                _major = int.Parse(value[0].ToString());
                _minor = int.Parse(value[2].ToString());
            }
            catch (Exception)
            {
                // On any failure the gate closes and the queue empties, so the loop waits until a
                // handle is created again.
                _windowReadyEvent.Reset();
                _state.Clear();
            }
        }

        private static object _sLock = new object();
        private static bool _sloaded = false;



        private void StateInit()
        {
            GL.ClearColor(Color.FromArgb(0, Color.Black));
            GL.Disable(EnableCap.DepthTest);
            // Shaders are set up only when OpenGLUtils reports at least version 1.5.
            if (OpenGLUtils.IsSupported(OpenGLUtils.GetVersion(), 1, 5))
            {
                InitializeShaders();
            }
            Init();
        }

        private void StatePreRender()
        {
            // Keeps rendering continuous: the next RENDER goes to the back of the queue, after any
            // states enqueued in the meantime.
            if (!_state.Contains(WindowGLStates.RENDER)) _state.Enqueue(WindowGLStates.RENDER);
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            PreRender();

        }





        private void StateRender()
        {
            Render();
            SwapBuffers();
        }

        private void StateUpdate()
        {
            // Lets the context adapt to the window before the derived Update applies the stored
            // size.
            _graphicsContext.Update(_windowInfo);
            Update(_currentSize);
        }

        private void StateUpload()
        {
            Upload();
        }

        private void StateScreenShot()
        {
            // The bitmap matches the current size and uses 24 bpp, three bytes per pixel, which
            // matches the Bgr, UnsignedByte read below.
            _screenshot = new Bitmap(_currentSize.Width, _currentSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            BitmapData data = _screenshot.LockBits(new Rectangle(0, 0, _currentSize.Width, _currentSize.Height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // Reads the front buffer, that is the last swapped frame, and then restores
            // back-buffer reading for later GL calls.
            GL.ReadBuffer(ReadBufferMode.Front);
            GL.ReadPixels(0, 0, _currentSize.Width, _currentSize.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
            GL.ReadBuffer(ReadBufferMode.Back);
            // Finish waits for the read to complete before the bits are unlocked and ScreenShot is
            // signalled.
            GL.Finish();
            _screenshot.UnlockBits(data);
            _screenshotResetEvent.Set();
        }

        public void StateImages()
        {
            Images();
        }

        public Bitmap ScreenShot()
        {
            // Reset before queuing so a signal from an earlier screenshot is not mistaken for this
            // one.
            _screenshotResetEvent.Reset();
            // RENDER is queued ahead of SCREEN_SHOT unless it is already waiting, so a frame is
            // normally drawn and swapped before the read.
            AddState(WindowGLStates.RENDER);
            AddState(WindowGLStates.SCREEN_SHOT);
            // Waits up to three seconds; on timeout a new 1x1 bitmap is returned instead.
            if (_screenshotResetEvent.WaitOne(3000))
            {
                // OpenGL returns rows bottom-up, so a 180° rotation plus a horizontal flip (a
                // vertical flip) puts the top row first. The returned bitmap is the instance held
                // in _screenshot.
                _screenshot.RotateFlip(RotateFlipType.Rotate180FlipX);
                return _screenshot;
            }
            else return new Bitmap(1, 1);
        }


        private void StateQuit()
        {
            // Exit runs before the flag is set, on whichever thread calls this.
            Exit();
            _quit = true;
        }
        #endregion

        #region GL_METHODS

        /// <summary>
        /// Does nothing without a current context, and exceptions from swapping are discarded.
        /// </summary>
        protected void SwapBuffers()
        {
            if (_graphicsContext != null && _graphicsContext.IsCurrent)
            {
                try
                {
                    _graphicsContext.SwapBuffers();
                }
                catch (Exception)
                {

                }
            }
        }

        #endregion


        private void InitializeShaders()
        {
            // ShaderCollection is shared, so only the first window to initialize it sets it up and
            // sets its brightness uniform to 1.0.
            if (!ShaderCollection.Initialized)
            {
                ShaderCollection.Initialize();
                ShaderCollection.BrightnessShader.SetUniformFloat("brightness", 1.0f);
            }
        }

        /// <summary>
        /// These expose the loop's lock to derived classes, and holding it pauses state processing.
        /// Every Lock or successful TryLock must be paired with a Release on the same thread.
        /// </summary>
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

        #region mouseInteractions

        public abstract void MouseLeave(object sender, EventArgs e);

        public abstract void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e);

        public abstract void MouseUp(object sender, System.Windows.Forms.MouseEventArgs e);

        public abstract void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e);

        public abstract void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e);

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose(true) stops and joins the render thread before freeing its resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
