/*
 * Queues frame images from any thread and hands them to an image uploader during the window's
 * upload pass. Images wait in two lists keyed by a dispose flag. UploadImages appends under the
 * window lock and requests an UPLOAD state. Upload sends the false list and then the true list,
 * clears both, and waits for OpenGL to finish.
 */
namespace Telviren.SDK.Views.Window
{
    using System.Collections.Generic;
    using System.Linq;

    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Utils.OpenGL;
    using Telviren.SDK.Views.RenderStrategies;

    public class WindowRenderStrategyImageUpload : WindowRenderStrategy, IWindowRendererImageUpload
    {
        /// <summary>
        /// Both keys are created in the constructor and never removed, so a lookup by either flag
        /// finds a list.
        /// </summary>
        private IDictionary<bool, IList<IFrameImage>> _frameImage;

        private bool _disposed;

        public WindowRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy)
            : this(renderStrategy, new RenderConfiguration(null))
        {
        }

        public WindowRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration)
			: this(renderStrategy, renderConfiguration, new UploaderImageDummy())
		{
		}

		public WindowRenderStrategyImageUpload(IRenderStrategy<int> renderStrategy, RenderConfiguration renderConfiguration, IUploaderImage uploaderImage)
			: base(renderStrategy, renderConfiguration, uploaderImage)
		{
			_frameImage = new Dictionary<bool, IList<IFrameImage>>();
            _frameImage.Add(true, new List<IFrameImage>());
            _frameImage.Add(false, new List<IFrameImage>());
		}

		protected override void Upload()
		{
			base.Upload();
			// Each list is passed with its own flag, and both are cleared afterwards, so an image
			// goes through one pass only.
			UploaderImage.Upload(_frameImage[false], false);
			UploaderImage.Upload(_frameImage[true], true);

			_frameImage[false].Clear();
            _frameImage[true].Clear();
			// GL.Finish blocks until every issued OpenGL command has completed, so the uploads are
			// done before Upload returns.
			OpenTK.Graphics.OpenGL.GL.Finish();
		}
		protected override void Exit()
		{
			base.Exit();
			UploaderImage.Dispose();
		}

		public virtual void UploadImages(IEnumerable<IFrameImage> images, bool dispose)
		{
			Lock();
			// Concat and ToList build a new list instead of changing the old one. Example: 2
			// queued plus 3 new gives a fresh list of 5, while a list taken earlier from the
			// indexer keeps its 2.
			_frameImage[dispose] = _frameImage[dispose].Concat(images).ToList();
			AddState(WindowGLStates.UPLOAD);
			Release();
		}

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Only images still queued under true are disposed here; the false list is left
                // alone.
                foreach (var frameImage in _frameImage[true])
                {
                    frameImage.Dispose();
                }
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public IList<IFrameImage> this[bool dispose]
        {
            get
            {
                if (!_frameImage.ContainsKey(dispose))
                {
                    lock (this)
                    {
                        if (!_frameImage.ContainsKey(dispose))
                        {
                            _frameImage.Add(dispose, new List<IFrameImage>());
                        }
                    }
                }
                return _frameImage[dispose];
            }
            set
            {
                if (!_frameImage.ContainsKey(dispose))
                {
                    lock (this)
                    {
                        if (!_frameImage.ContainsKey(dispose))
                        {
                            _frameImage.Add(dispose, value);
                        }
                    }
                }
                else
                {
                    _frameImage[dispose] = value;
                }
            }
        }
	}
}
