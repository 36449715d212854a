/*
 * Keeps an ordered list of layer render buffers behind a lock and drives them from the OpenGL
 * loop: it draws each visible buffer with alpha blending, and it picks the feature under a
 * requested screen point through a one-pixel offscreen framebuffer. The layer event handlers only
 * queue feature adds, changes and removals. Invalidate later applies them to the matching buffers,
 * refreshes shader uniforms when flagged, and pushes the current position and attitude to every
 * buffer. A ReaderWriterLockSlim guards the list, and a separate monitor guards the pending pick
 * point. Init must run on a current GL context before the offscreen objects or shaders are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telviren.SDK.Data.Internal;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Events;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Telviren.SDK.Utils.OpenGL
{
    /// <summary>
    /// Every member that adds, replaces or removes a buffer also subscribes or unsubscribes the
    /// three feature events of that buffer's layer. It then raises LayerRendererChangedEvent after
    /// the write lock is released, so subscribers are not called while the list is locked.
    /// </summary>
    public class MultipleLayerRenderer : IMultipleLayerRenderer
    {
        public event LayerRendererChangedEventHandler LayerRendererChangedEvent;

        /// <summary>
        /// Queues of pending mutations, one per event kind. Each list is filled by its handler and
        /// drained by Invalidate.
        /// </summary>
        private List<Mutation> _added = new List<Mutation>();
        private List<Mutation> _deleted = new List<Mutation>();
        private List<Mutation> _changed = new List<Mutation>();

        /// <summary>
        /// Render order is list order, so the buffer at index 0 is drawn first and later buffers
        /// blend over it.
        /// </summary>
        private IList<ILayerRenderBuffer> _listILayerRenderBuffer;
        private ReaderWriterLockSlim _rwLock;

        private WaitCallback _featureSelectedHandle;

        /// <summary>
        /// When set, the next Invalidate reloads the LonLatAlt and CameraOffset uniforms and then
        /// clears the flag.
        /// </summary>
        private bool _invalid;

        private double _latitude, _longitude, _altitude;
        private double _yaw, _pitch, _roll;

        /// <summary>
        /// Only _leverArmZ gets an initializer here; _leverArmX and _leverArmY start at 0 until
        /// SetLeverArms is called.
        /// </summary>
        private double _leverArmX, _leverArmY, _leverArmZ = 2.4;

        private bool _proxy;

        /// <summary>
        /// Selects which shader of _layerShader the CurrentShader getter returns; the Proxy setter
        /// switches it between DEFAULT and WGS84.
        /// </summary>
        private LayerShader _currentShader = LayerShader.WGS84;
        private LayerShaders _layerShader;

        /// <summary>
        /// Monitor object that guards only _mouseX and _mouseY, so a pick request never waits on
        /// the list lock.
        /// </summary>
        private object _lock;

        /// <summary>
        /// A value of -1 marks that no pick is pending; RenderSelection resets both to -1 after it
        /// reads them.
        /// </summary>
        private double _mouseX = -1, _mouseY = -1;

        /// <summary>
        /// Flags that let Invalidate skip the write lock entirely when nothing was queued.
        /// </summary>
        private bool _delete;
        private bool _add;
        private bool _change;

        /// <summary>
        /// Set by Init only when the GL version supports framebuffer objects; while it is false,
        /// RenderSelection does nothing.
        /// </summary>
        private bool _offScreenEnabled;

        private uint _osFrameBuffer;
        private uint _osRenderBuffer;
        private IGLVersion _glVersion;

        public MultipleLayerRenderer()
        {
            // Placeholder version until Init queries the live context.
            this._glVersion = OpenGLUtils.GetDefaultVersion();

            this._layerShader = new LayerShaders();
            this._rwLock = new ReaderWriterLockSlim();
            this._listILayerRenderBuffer = new List<ILayerRenderBuffer>();
            this._featureSelectedHandle = FeatureSelectedHandle;
            this._lock = new object();
            // Identity matrices and a 1×1 viewport let Render and GetScreenCoordinates run before
            // the host supplies real values.
            this.Projection = Matrix4d.Identity;
            this.ModelView = Matrix4d.Identity;
            this.ViewPort = new Vector4d(0, 0, 1, 1);
        }

        /// <summary>
        /// Runs on whatever thread raises the layer event. The read lock lets several handlers run
        /// at once while still excluding Invalidate, which needs the write lock. For that reason
        /// the list itself is also locked.
        /// </summary>
        private void FeatureChangedHandler(object sender, IFeatureChangedEventArgs args)
        {
            this._rwLock.EnterReadLock();
            this._change = true;
            lock (this._changed)
            {
                this._changed.Add(new Mutation(){layer = args.Layer, feature = args.Feature});
            }
            this._rwLock.ExitReadLock();

            // The event is raised only if no other thread currently holds this instance's monitor;
            // otherwise the notification is skipped, and the change stays queued for the next
            // Invalidate.
            if (System.Threading.Monitor.TryEnter(this))
            {
                if (this.LayerRendererChangedEvent != null)
                {
                    this.LayerRendererChangedEvent(this);
                }
                Monitor.Exit(this);
            }
        }

        private void FeatureAddedHandler(object sender, IFeatureAddedEventArgs args)
        {
            this._rwLock.EnterReadLock();
            this._add = true;
            lock (this._added)
            {
                this._added.Add(new Mutation(){layer = args.Layer, feature = args.Feature});
            }
            this._rwLock.ExitReadLock();
            if (System.Threading.Monitor.TryEnter(this))
            {
                if (this.LayerRendererChangedEvent != null)
                {
                    this.LayerRendererChangedEvent(this);
                }
                Monitor.Exit(this);
            }
        }

        private void FeatureRemovedHandler(object sender, IFeatureRemovedFromLayerEventArgs args)
        {
            this._rwLock.EnterReadLock();
            this._delete = true;
            lock (this._deleted)
            {
                this._deleted.Add(new Mutation(){layer = args.Layer, feature = args.Feature});
            }
            this._rwLock.ExitReadLock();
            if (System.Threading.Monitor.TryEnter(this))
            {
                if (this.LayerRendererChangedEvent != null)
                {
                    this.LayerRendererChangedEvent(this);
                }
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Pairs a feature with the layer it came from, so Invalidate can route it to every buffer
        /// whose layer matches.
        /// </summary>
        private struct Mutation
        {
            public ILayer layer;
            public IFeature feature;
        }

        #region IList<ILayerRenderBuffer>

        public int IndexOf(ILayerRenderBuffer item)
        {
            int index = -1;
            this._rwLock.EnterReadLock();
            index = this._listILayerRenderBuffer.IndexOf(item);
            this._rwLock.ExitReadLock();
            return index;
        }

        /// <summary>
        /// Inserts the buffer at index and shifts the buffers from there on; an index equal to
        /// Count adds it at the end.
        /// </summary>
        public void Insert(int index, ILayerRenderBuffer item)
        {
            // Subscribing and copying Proxy and CurrentShader happen before the insert, so the
            // buffer is fully configured by the time other threads can see it in the list.
            this._rwLock.EnterWriteLock();

            item.Layer.FeatureAdded += FeatureAddedHandler;
            item.Layer.FeatureChanged += FeatureChangedHandler;
            item.Layer.FeatureRemoved += FeatureRemovedHandler;
            item.Proxy = this.Proxy;
            item.CurrentShader = this.CurrentShader;

            this._listILayerRenderBuffer.Insert(index, item);

            this._rwLock.ExitWriteLock();
            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }
        }

        public void RemoveAt(int index)
        {
            this._rwLock.EnterWriteLock();

            // The old buffer must be unsubscribed before it leaves the list; after that, its index
            // no longer reaches it.
            this._listILayerRenderBuffer[index].Layer.FeatureAdded -= FeatureAddedHandler;
            this._listILayerRenderBuffer[index].Layer.FeatureChanged -= FeatureChangedHandler;
            this._listILayerRenderBuffer[index].Layer.FeatureRemoved -= FeatureRemovedHandler;
            this._listILayerRenderBuffer.RemoveAt(index);

            this._rwLock.ExitWriteLock();
            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }
        }

        /// <summary>
        /// Gets or sets ILayerRenderBuffer with an specific index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ILayerRenderBuffer this[int index]
        {
            get
            {
                ILayerRenderBuffer ilrb = null;
                this._rwLock.EnterReadLock();
                ilrb = this._listILayerRenderBuffer[index];
                this._rwLock.ExitReadLock();
                return ilrb;
            }
            set
            {
                this._rwLock.EnterWriteLock();
                // The outgoing buffer's layer is unsubscribed before the slot is overwritten. The
                // new buffer then gets the same subscriptions and settings as in Add.
                this._listILayerRenderBuffer[index].Layer.FeatureAdded -= FeatureAddedHandler;
                this._listILayerRenderBuffer[index].Layer.FeatureChanged -= FeatureChangedHandler;
                this._listILayerRenderBuffer[index].Layer.FeatureRemoved -= FeatureRemovedHandler;

                this._listILayerRenderBuffer[index] = value;

                this._listILayerRenderBuffer[index].Layer.FeatureAdded += FeatureAddedHandler;
                this._listILayerRenderBuffer[index].Layer.FeatureChanged += FeatureChangedHandler;
                this._listILayerRenderBuffer[index].Layer.FeatureRemoved += FeatureRemovedHandler;
                this._listILayerRenderBuffer[index].Proxy = this.Proxy;
                this._listILayerRenderBuffer[index].CurrentShader = this.CurrentShader;
                // Forces the next Invalidate to push the uniforms again after the buffer set has
                // changed.
                this._invalid = true;
                this._rwLock.ExitWriteLock();
                if (this.LayerRendererChangedEvent != null)
                {
                    this.LayerRendererChangedEvent(this);
                }
            }
        }

        #endregion

        #region ICollection<ILayerRenderBuffer>

        public void Add(ILayerRenderBuffer item)
        {
            this._rwLock.EnterWriteLock();
            item.Layer.FeatureAdded += FeatureAddedHandler;
            item.Layer.FeatureChanged += FeatureChangedHandler;
            item.Layer.FeatureRemoved += FeatureRemovedHandler;
            item.Proxy = this.Proxy;
            item.CurrentShader = this.CurrentShader;
            this._listILayerRenderBuffer.Add(item);
            this._rwLock.ExitWriteLock();
            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }
        }

        public void Clear()
        {
            this._rwLock.EnterWriteLock();
            // The handlers are detached from every layer before the list is emptied, so cleared
            // layers stop queueing mutations.
            foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
            {
                ilrb.Layer.FeatureAdded -= FeatureAddedHandler;
                ilrb.Layer.FeatureChanged -= FeatureChangedHandler;
                ilrb.Layer.FeatureRemoved -= FeatureRemovedHandler;
            }
            this._listILayerRenderBuffer.Clear();
            this._rwLock.ExitWriteLock();
            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }
        }

        public bool Contains(ILayerRenderBuffer item)
        {
            bool contains = false;
            this._rwLock.EnterReadLock();
            contains = this._listILayerRenderBuffer.Contains(item);
            this._rwLock.ExitReadLock();
            return contains;
        }

        public void CopyTo(ILayerRenderBuffer[] array, int arrayIndex)
        {
            this._rwLock.EnterWriteLock();
            this._listILayerRenderBuffer.CopyTo(array, arrayIndex);
            this._rwLock.ExitWriteLock();
        }

        public int Count
        {
            get
            {
                int count = -1;
                this._rwLock.EnterReadLock();
                count = this._listILayerRenderBuffer.Count;
                this._rwLock.ExitReadLock();
                return count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                bool isReadOnly = false;
                this._rwLock.EnterReadLock();
                isReadOnly = this._listILayerRenderBuffer.IsReadOnly;
                this._rwLock.ExitReadLock();
                return isReadOnly;
            }
        }

        public bool Remove(ILayerRenderBuffer item)
        {
            bool remove = false;
            this._rwLock.EnterWriteLock();
            // The handlers are detached even when the item is not in the list, and the change
            // event is raised in either case.
            item.Layer.FeatureAdded -= FeatureAddedHandler;
            item.Layer.FeatureChanged -= FeatureChangedHandler;
            item.Layer.FeatureRemoved -= FeatureRemovedHandler;
            remove = this._listILayerRenderBuffer.Remove(item);
            this._rwLock.ExitWriteLock();

            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }

            return remove;
        }

        #endregion

        #region IEnumerable<ILayerRenderBuffer>

        public IEnumerator<ILayerRenderBuffer> GetEnumerator()
        {
            // Hands the list enumerator to SafeEnumerator together with _rwLock rather than
            // copying the list.
            return new SafeEnumerator<ILayerRenderBuffer>(this._listILayerRenderBuffer.GetEnumerator(), this._rwLock);
        }

        #endregion

        #region IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Must run before Render on each frame that needs fresh state. Pending work is applied in
        /// a fixed order: changed features are marked invalid, then added features are inserted,
        /// then removed features are dropped. Each mutation is compared against every buffer by
        /// Layer.Equals, so a layer shared by two buffers updates both.
        /// </summary>
        public void Invalidate()
        {
            //process any pending modification
            if (this._delete || this._add || this._change)
            {
                // The write lock waits for any handler still holding the read lock, so no mutation
                // is half-queued while the lists are drained.
                this._rwLock.EnterWriteLock();
                if (this._change)
                {
                    foreach (Mutation m in this._changed)
                    {
                        foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                        {
                            if (ilrb.Layer.Equals(m.layer))
                            {
                                ilrb.SetInvalid(m.feature, true);
                            }
                        }
                    }
                    this._changed.Clear();
                }

                if (this._add)
                {
                    foreach (Mutation m in this._added)
                    {
                        foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                        {
                            if (ilrb.Layer.Equals(m.layer))
                            {
                                ilrb.AddFeature(m.feature);
                            }
                        }
                    }
                    this._added.Clear();
                    this._add = false;
                }

                if (this._delete)
                {
                    foreach (Mutation m in this._deleted)
                    {
                        foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                        {
                            if (ilrb.Layer.Equals(m.layer))
                            {
                                ilrb.RemoveFeature(m.feature);
                            }
                        }
                    }
                    this._deleted.Clear();
                    this._delete = false;
                }
                this._rwLock.ExitWriteLock();
            }

            this._rwLock.EnterReadLock();

            if (this._invalid)
            {
                //Update shader uniform variables
                this.CurrentShader["LonLatAlt"] = new Vector3((float)this.Longitude, (float)this.Latitude, (float)this.Altitude);
                // The lever arm goes in as (X, Z, Y), so the second component of CameraOffset is
                // _leverArmZ, which is 2.4 by default.
                this.CurrentShader["CameraOffset"] = new Vector3((float)this._leverArmX, (float)this._leverArmZ, (float)this._leverArmY);
                this._invalid = false;
            }

            // Each buffer gets the same pose that was set through
            // SetLongitudeLatitudeAltitudeYawPitchRoll, then runs its own Invalidate. This happens
            // under the read lock, so the list cannot change mid-loop.
            foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
            {
                ilrb.SetLongitudeLatitudeAltitudeYawPitchRoll(this.Longitude, this.Latitude, this.Altitude, this.Yaw, this.Pitch, this.Roll);
                ilrb.Invalidate();
            }
            this._rwLock.ExitReadLock();
        }

        public void Init()
        {
            // The version check needs a current context, so it runs here and not in the
            // constructor.
            this._glVersion = OpenGLUtils.GetVersion();
            // Framebuffer objects are used only on GL 3.1 or later. For example, 3.0 fails the
            // check and leaves picking off, while 3.1 and 4.0 pass.
            if(this._glVersion.Major > 3 || (this._glVersion.Major == 3 && this._glVersion.Minor >= 1))
            {
                // Deletes the objects from an earlier Init, so calling Init again does not leave
                // the previous framebuffer and renderbuffer allocated.
                this.CleanUpBuffers(); 
                GL.GenFramebuffers(1, out this._osFrameBuffer);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);
                GL.GenRenderbuffers(1, out this._osRenderBuffer);
                GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, this._osRenderBuffer);
                // One RGBA8 pixel is enough storage, because a pick reads back only the colour
                // under the cursor.
                GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, 1, 1);
                GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, this._osRenderBuffer);
                // Unbinding both objects returns drawing to the default framebuffer for normal
                // rendering.
                GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                this._offScreenEnabled = true;
            }
            GL.Enable(EnableCap.VertexProgramPointSize);
            this._layerShader[LayerShader.WGS84].Init();
            this._layerShader[LayerShader.DEFAULT].Init();
        }

        private void CleanUpBuffers()
        {
            // A zero handle means nothing was generated yet, so there is nothing to delete.
            if(this._osFrameBuffer != 0)
            {
                GL.DeleteFramebuffers(1, ref this._osFrameBuffer);
            }

            if(this._osRenderBuffer != 0)
            {
                GL.DeleteRenderbuffers(1, ref this._osRenderBuffer);
            }
        }
        /// <summary>
        /// Render method called each frame per second.
        /// ONLY FROM OPENGL LOOP
        /// </summary>
        public void Render()
        {
            // The read lock keeps the buffer list fixed for the whole frame. Writers such as Add
            // or Invalidate's mutation pass wait until the frame finishes.
            this._rwLock.EnterReadLock();

            // Copied to locals because GL.LoadMatrix takes the matrix by ref.
            Matrix4d projection = this.Projection;
            Matrix4d modelView = this.ModelView;

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.LoadMatrix(ref projection);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.LoadMatrix(ref modelView);
            GL.Enable(EnableCap.Blend);
            // Standard source-alpha blending, so partly transparent layers show the layers drawn
            // before them.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
            {
                if (ilrb.Visible)
                {
                    ilrb.Render();
                }
            }
            GL.Disable(EnableCap.Blend);
            this._rwLock.ExitReadLock();
        }

        /// <summary>
        /// Projects a point through ModelView and Projection to window pixels with a top-left
        /// origin, returning (-1, -1) when the clip W is 0. For example, with ViewPort (0, 0, 800,
        /// 600), normalized coordinates (0, 0.5) give X = 400 and Y = 600 - 450 = 150.
        /// </summary>
        public Vector2d GetScreenCoordinates(Vector3 ObjectCoordinate)
        {
            Vector2d V = new Vector2d(-1, -1);

            Vector4d inCoordinates = new Vector4d(ObjectCoordinate.X, ObjectCoordinate.Y, ObjectCoordinate.Z, 1);
            /* Transform vertex by modelview matrix */
            Vector4d eyeCoordinates = Vector4d.Transform(inCoordinates, this.ModelView);
            /*Transform vertex by projection matrix
              4D Homogeneous clip coordinates*/
            Vector4d clipCoordinates = Vector4d.Transform(eyeCoordinates, this.Projection);
            if (clipCoordinates.W == 0.0)
            {
                return V;
            }

            // Storing the reciprocal lets the perspective divide use three multiplications.
            clipCoordinates.W = 1.0 / clipCoordinates.W;

            clipCoordinates.X = clipCoordinates.X * clipCoordinates.W;
            clipCoordinates.Y = clipCoordinates.Y * clipCoordinates.W;
            clipCoordinates.Z = clipCoordinates.Z * clipCoordinates.W;

            /*
              Map x, y and z to range 0-1
              Window coordinates
              Map x,y to viewport*/

            V.X = (clipCoordinates.X + 1.0) / 2.0 * this.ViewPort.Z + this.ViewPort.X;
            // The ViewPort.Y terms cancel, leaving W minus the bottom-up pixel height. This flips
            // the result so that Y grows downward.
            V.Y = this.ViewPort.W - this.ViewPort.Y - ((clipCoordinates.Y + 1.0) / 2.0) * this.ViewPort.W + this.ViewPort.Y;

            return V;
        }

        /// <summary>
        /// Must be called from draw call.
        /// </summary>
        public void RenderSelection()
        {
            // Consumes the point queued by SelectFeatureInScreen, redraws only the selectable,
            // visible buffers into the one-pixel offscreen target, and reads that pixel's colour
            // back as a layer id and a feature id.
            if (this._offScreenEnabled == true)
            {
                double x;
                double y;
                bool lockTaken = default(bool);
                object objectLock = default(object);
                try
                {
                    // The point is copied and reset inside the monitor, so each request is handled
                    // at most once, even if a new click arrives while picking.
                    Monitor.Enter(objectLock = this._lock, ref lockTaken);
                    x = this._mouseX;
                    y = this._mouseY;
                    this._mouseX = -1;
                    this._mouseY = -1;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(objectLock);
                    }
                }

                // Only positive coordinates start a pick; the -1 sentinel means no request is
                // pending.
                if (x > 0 && y > 0)
                {
                    this._rwLock.EnterReadLock();
                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);
                    GL.DrawBuffer((DrawBufferMode)FramebufferAttachment.ColorAttachment0);
                    GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

                    Matrix4d projectionMatrix = this.Projection;
                    GL.MatrixMode(MatrixMode.Projection);
                    // The viewport shrinks to the single offscreen pixel, and the projection is
                    // pushed so it can be restored after the pick.
                    GL.Viewport(0, 0, 1, 1);
                    GL.PushMatrix();
                    GL.LoadIdentity();

                    // Mouse Y is measured from the top, but GL measures from the bottom. For
                    // example, with a viewport height of 600, a click at y = 100 becomes 500.
                    Matrix4d pickMatrix = gluPickMatrix(x, this.ViewPort.W - y, 1, 1, this.ViewPort);

                    // The pick matrix is multiplied in before the scene projection, so only the
                    // region around the cursor fills the one-pixel target.
                    GL.MultMatrix(ref pickMatrix);
                    GL.MultMatrix(ref projectionMatrix);
                    GL.MatrixMode(MatrixMode.Modelview);

                    this.CurrentShader.Activate();
                    foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                    {
                        if (ilrb.Selectable && ilrb.Visible)
                        {
                            ilrb.RenderSelection();
                        }
                    }
                    this.CurrentShader.Deactivate();

                    GL.MatrixMode(MatrixMode.Projection);
                    GL.PopMatrix();
                    // Restores the viewport from ViewPort, because the pick left it at 1×1.
                    GL.Viewport((int)this.ViewPort.X, (int)this.ViewPort.Y, (int)this.ViewPort.Z, (int)this.ViewPort.W);
                    GL.Flush();

                    GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, this._osRenderBuffer);
                    GL.ReadBuffer(ReadBufferMode.ColorAttachment0);
                    byte[] data = new byte[4];
                    // Reads the single RGBA pixel that the selection pass wrote.
                    GL.ReadPixels<byte>(0, 0, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, data);
                    GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);

                    GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                    GL.DrawBuffer(DrawBufferMode.Back);


                    // A red value of 0 means no selectable layer covered the pixel. Otherwise, red
                    // carries the layer id, and green and blue carry the feature id.
                    if (data[0] != 0)
                    {
                        uint layerId = BitConverter.ToUInt32(new byte[4] { data[0], 0, 0, 0 }, 0);
                        // On a little-endian machine, green 0x10 and blue 0x01 give feature id
                        // 0x0110, which is 272.
                        uint featureId = BitConverter.ToUInt32(new byte[4] { data[1], data[2], 0, 0 }, 0);

                        foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                        {
                            if (ilrb.LayerId.Equals(layerId))
                            {
                                // Marking the feature selected is queued on the thread pool, so it
                                // runs off the render thread and outside the read lock held here;
                                // only the first buffer with a matching LayerId is used.
                                ThreadPool.QueueUserWorkItem(this._featureSelectedHandle, ilrb.GetFeature(featureId));
                                break;
                            }
                        }
                    }

                    this._rwLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// The feature is marked only when the state is an IFeature. A null from GetFeature is
        /// ignored.
        /// </summary>
        void FeatureSelectedHandle(object state)
        {
            IFeature feature = state as IFeature;
            if (feature != null)
            {
                feature.Selected = true;
            }
        }

        /// <summary>
        /// Only records the point, which is in window pixels with a top-left origin. The pick
        /// itself happens on the next RenderSelection call from the draw loop.
        /// </summary>
        public void SelectFeatureInScreen(int x, int y)
        {
            bool lockTaken = default(bool);
            object objectLock = default(object);
            try
            {
                Monitor.Enter(objectLock = this._lock, ref lockTaken);
                this._mouseX = x;
                this._mouseY = y;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(objectLock);
                }
            }
        }

        /// <summary>
        /// Write-only, so callers can force a uniform refresh on the next Invalidate without
        /// reading the flag.
        /// </summary>
        public bool Invalid
        {
            set
            {
                this._rwLock.EnterWriteLock();
                this._invalid = value;
                this._rwLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Detaches, disposes and drops every buffer, then disposes the lock. After this, any
        /// member that takes _rwLock throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            this._rwLock.EnterWriteLock();
            foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
            {
                ilrb.Layer.FeatureAdded -= FeatureAddedHandler;
                ilrb.Layer.FeatureChanged -= FeatureChangedHandler;
                ilrb.Layer.FeatureRemoved -= FeatureRemovedHandler;
                ilrb.Dispose();
               
            }
            this._listILayerRenderBuffer.Clear();
            this._rwLock.ExitWriteLock();
            this._rwLock.Dispose();
        }

        /// <summary>
        /// Stores the pose without taking a lock. Buffers receive it on the next Invalidate, but
        /// the LonLatAlt uniform updates only when _invalid is set.
        /// </summary>
        public void SetLongitudeLatitudeAltitudeYawPitchRoll(double longitude, double latitude, double altitude, double yaw, double pitch, double roll)
        {
            this._longitude = longitude;
            this._latitude = latitude;
            this._altitude = altitude;
            this._yaw = yaw;
            this._pitch = pitch;
            this._roll = roll;
            if (this.LayerRendererChangedEvent != null)
            {
                this.LayerRendererChangedEvent(this);
            }
        }

        public double Latitude
        {
            get { return this._latitude; }
        }

        public double Longitude
        {
            get { return this._longitude; }
        }

        public double Altitude
        {
            get { return this._altitude; }
        }

        public double Yaw
        {
            get { return this._yaw; }
        }

        public double Pitch
        {
            get { return this._pitch; }
        }

        public double Roll
        {
            get { return this._roll; }
        }

        public bool Proxy
        {
            get { return this._proxy; }
            // Proxy picks the shader: true selects DEFAULT and false selects WGS84. The setting
            // and the matching shader are pushed to every buffer under the write lock.
            set
            {
                this._rwLock.EnterWriteLock();
                this._proxy = value;
                if (this._proxy == true)
                {
                    this._currentShader = LayerShader.DEFAULT;
                }
                else
                {
                    this._currentShader = LayerShader.WGS84;
                }
                foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                {
                    ilrb.Proxy = value;
                    ilrb.CurrentShader = this.CurrentShader;
                }
                this._rwLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Get LeverArm defined in x-axis
        /// </summary>
        public double LeverArmX
        {
            get { return this._leverArmX; }
        }

        /// <summary>
        /// Get LeverArm defined in y-axis
        /// </summary>
        public double LeverArmY
        {
            get { return this._leverArmY; }
        }

        /// <summary>
        /// Get LeverArm defined in z-axis
        /// </summary>
        public double LeverArmZ
        {
            get { return this._leverArmZ; }
        }

        /// <summary>
        /// Raises no event and does not set _invalid, so CameraOffset picks up the new values only
        /// on an Invalidate that follows an invalidation.
        /// </summary>
        public void SetLeverArms(double x, double y, double z)
        {
            this._leverArmX = x;
            this._leverArmY = y;
            this._leverArmZ = z;
        }

        /// <summary>
        /// Builds the equivalent of gluPickMatrix. It scales by the viewport size over the pick
        /// size and shifts the picked pixel to the clip-space centre. A non-positive pick size
        /// returns the identity. For example, with ViewPort (0, 0, 800, 600) and a pick at (400,
        /// 300) of size 1, the scale is (800, 600) and the translation is (0, 0).
        /// </summary>
        static Matrix4d gluPickMatrix(double x, double y, double deltax, double deltay, Vector4d viewport)
        {
            Matrix4d m = Matrix4d.Identity;
            /* Translate and scale the picked region to the entire window */
            if (deltax <= 0 || deltay <= 0)
            {
                return m;
            }

            m = Matrix4d.CreateTranslation(new Vector3d((viewport.Z - 2 * (x - viewport.X)) / deltax, (viewport.W - 2 * (y - viewport.Y)) / deltay, 0));
            m = Matrix4d.Mult(Matrix4d.Scale(viewport.Z / deltax, viewport.W / deltay, 1), m);

            return m;
        }


        public ShaderProgram CurrentShader
        {
            get { return this._layerShader[this._currentShader]; }
            // Assigns the given shader to every buffer but leaves _currentShader alone, so the
            // getter keeps returning the shader chosen by Proxy.
            set
            {
                this._rwLock.EnterWriteLock();
                foreach (ILayerRenderBuffer ilrb in this._listILayerRenderBuffer)
                {
                    ilrb.CurrentShader = value;
                }
                this._rwLock.ExitWriteLock();
            }
        }


        public Matrix4d Projection { get; set; }
        public Matrix4d ModelView { get; set; }
        public Vector4d ViewPort { get; set; }

        /// <summary>
        /// Explicit interface implementation that forwards to the public ViewPort property, so both
        /// routes read and write the same value.
        /// </summary>
        Vector4d IGLViewPort.ViewPort { get { return this.ViewPort; } set { this.ViewPort = value; } }
    }

}
