/*
 * Draws an image marker on a GMap.NET map, centred on its point, whose heading can be changed at
 * run time by re-rotating a base image. The image is either loaded from a file and rotated once,
 * in which case the marker owns and disposes it, or passed in by the caller, who keeps ownership.
 * OnRender and the Heading setter share one lock, so a frame is never drawn from an image that is
 * being replaced or disposed.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using GMap.NET;
using GMap.NET.WindowsForms;
using Telviren.Recorder.Frontend.Core.Utilities;

#endregion

namespace Telviren.Recorder.Frontend.Tabs
{
    internal class GMapIconMarker : GMapMarker
    {
        /// <summary>
        /// Base image that every heading change rotates from, so rotations do not add up. With the
        /// file constructor it already carries the initial rotation.
        /// </summary>
        private readonly Image _image;
        private Image _rotatedImage;
        private bool _imageOwned;
        private object _rotatedImageLock = new object();

        public GMapIconMarker(PointLatLng point, string iconPath, double rotation) : base(point)
        {
            _image = ImageUtilities.RotateImage(Image.FromFile(iconPath), (float)rotation);
            _rotatedImage = _image;
            Size = _image.Size;
            _imageOwned = true;
        }

        public GMapIconMarker(PointLatLng point, Image image) : base(point)
        {
            _image = image;
            _rotatedImage = _image;
            Size = _image.Size;
            _imageOwned = false;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_imageOwned)
            {
                _image.Dispose();
                _rotatedImage.Dispose();
            }
        }

        public override void OnRender(Graphics g)
        {
            lock (_rotatedImageLock)
            {
                // LocalArea follows Size, so subtracting half its width and height puts the image
                // centre on the map point.
                g.DrawImage(_rotatedImage, new Point(LocalPosition.X - LocalArea.Width / 2, LocalPosition.Y - LocalArea.Height / 2));
            }
        }

        public double Heading
        {
            set
            {
                // TryEnter drops a heading set while a render holds the lock instead of waiting
                // for it, so the old rotation stays until the next set.
                if (Monitor.TryEnter(_rotatedImageLock))
                {
                    try
                    {
                        var previousImage = _rotatedImage;
                        _rotatedImage = ImageUtilities.RotateImage(_image, (float) value);
                        // The base image and the image just returned are kept, so only an
                        // intermediate rotated copy is disposed.
                        if (previousImage != _image && previousImage != _rotatedImage)
                            previousImage.Dispose();
                        Size = _rotatedImage.Size;
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                    finally
                    {
                        Monitor.Exit(_rotatedImageLock);
                    }
                }
            }
        }
    }
}
