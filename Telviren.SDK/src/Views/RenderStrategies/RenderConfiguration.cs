/*
 * Builds and holds the mask textures used to draw each camera window of a camera server
 * configuration. Configurations are stored through the constructor, AddCameraServerConfiguration
 * or SetCameraServerConfiguration. HandleCameraServerConfiguration then runs under a static lock,
 * only while ConfigurationLoaded is false. It disposes old textures, creates a white default mask,
 * and gives each window a grayscale bitmap, taken from an embedded resource, a mask file or its
 * crop and blend percentages. SetMask uploads each bitmap into Masks, keyed by stream index.
 * Dispose releases the textures and the windows' mask bitmaps under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Interfaces;
using System.Drawing;
using System.Runtime.InteropServices;
using Telviren.SDK.Utils.OpenGL;

namespace Telviren.SDK.Views.RenderStrategies
{
    public class RenderConfiguration : IRenderConfiguration<int>, IDisposable
    {
        /// <summary>
        /// Holds one texture per stream index; SetMask fills it, HandleCameraServerConfiguration
        /// clears it and Dispose releases it.
        /// </summary>
        public IDictionary<int, ITexture> Masks { get; private set; }

        public ICameraServerConfiguration CameraServerConfiguration { get; private set; }

        private bool _disposed;
        public bool ConfigurationLoaded { get; private set; } = false;
        public ITexture DefaultMask { get; private set; }
        /// <summary>
        /// Static, so loading and disposal are serialized across all instances, not just per
        /// object.
        /// </summary>
        private static readonly object _lock = new object();

        public RenderConfiguration(ICameraServerConfiguration config)
        {
            ConfigurationLoaded = false;
            CameraServerConfiguration = config;
            Masks = new Dictionary<int, ITexture>();
        }

        /// <summary>
        /// Gives cw.Mask an 8-bit grayscale bitmap. It first tries the file named by cw.URL,
        /// resolved against the configuration file's directory, and any load error is swallowed. If
        /// the window still has no mask, a 256×256 mask is generated from its crop and blend
        /// percentages; the result is flipped when VerticalFlip is set.
        /// </summary>
        private void UpdateMask(ICameraWindow cw, ICameraServerConfiguration conf)
        {
            if (!string.IsNullOrEmpty(cw.URL))
            {
                string maskPath = System.IO.Path.Combine(new System.IO.FileInfo(conf.FileLocation).DirectoryName, cw.URL);
                if (System.IO.File.Exists(maskPath))
                {
                    try
                    {
                        var image = Image.FromFile(maskPath) as Bitmap;
                        cw.Mask = MakeGrayscale(image);
                        // MakeGrayscale returns a separate bitmap, so the decoded source can be
                        // released at once.
                        image.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (cw.Mask == null)
            {
                cw.Mask = new System.Drawing.Bitmap(256, 256, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                // The palette makes index i display as gray i, so the raw bytes written below act
                // directly as intensity values.
                var npal = cw.Mask.Palette;
                for (int i1 = 0; i1 < cw.Mask.Palette.Entries.Length; i1++)
                    npal.Entries[i1] = System.Drawing.Color.FromArgb(i1, i1, i1);

                cw.Mask.Palette = npal;

                // Start fully visible at 255; the steps below zero the cropped borders and ramp
                // the blend zones.
                byte[,] pixels = new byte[256, 256];

                for (int row = 0; row < pixels.GetLength(0); row++)
                    for (int column = 0; column < pixels.GetLength(1); column++)
                        pixels[row, column] = 255;

                // Crop percentages give the outer borders (b*) and blend percentages move inward
                // from them to the inner borders (i*); the .Value reads require every crop and
                // blend value to be set. Example: CropLeft 10 and BlendLeft 20 give bleft = 25 and
                // ileft = 25 + 51 = 76, so columns 25 to 75 ramp from 0 to about 250. CropRight 10
                // gives bright = 231.
                double dblSize = 256f;
                int bleft = (int)(dblSize * cw.CropLeft.Value / 100);
                int bright = 256 - (int)(256 * cw.CropRight.Value / 100);
                int bup = (int)(256 * cw.CropUp.Value / 100);
                int bdown = 256 - (int)(256 * cw.CropDown.Value / 100);
                int ileft = bleft + (int)(256 * cw.BlendLeft.Value / 100);
                int iright = bright - (int)(256 * cw.BlendRight.Value / 100);
                int iup = bup + (int)(256 * cw.BlendUp.Value / 100);
                int idown = bdown - (int)(256 * cw.BlendDown.Value / 100);

                //unused area
                if (bleft > 0)
                {
                    for (int r = 0; r < bleft; r++)
                        for (int c = 0; c < 256; c++)
                            pixels[c, r] = 0;
                }
                if (bright < 256)
                {
                    for (int r = bright; r < 256; r++)
                        for (int c = 0; c < 256; c++)
                            pixels[c, r] = 0;
                }
                if (bup > 0)
                {
                    for (int r = 0; r < 256; r++)
                        for (int c = 0; c < bup; c++)
                            pixels[c, r] = 0;
                }
                if (bdown < 256)
                {
                    for (int r = 0; r < 256; r++)
                        for (int c = bdown; c < 256; c++)
                            pixels[c, r] = 0;
                }
                byte pixelValue = 0;

                // Ramps are applied only inside the vertical crop range. Left and right ramps
                // overwrite values, while top and bottom ramps multiply what is already there, so
                // corners fade in both directions. Each loop runs only when its blend width is
                // positive, so no divisor here is ever zero.
                for (int j = bup; j < bdown; j++)
                {
                    for (int k = bleft; k < ileft; k++)
                    {
                        pixelValue = (byte)(255f * (k - bleft) / (ileft - bleft));
                        pixels[j, k] = pixelValue;

                    }
                    for (int k = iright; k < bright; k++)
                    {
                        pixelValue = (byte)(255f - 255f * (k - iright) / (bright - iright));
                        pixels[j, k] = pixelValue;

                    }
                    if (j < iup)
                    {
                        for (int k = bleft; k < bright; k++)
                        {
                            pixelValue = (byte)(255d * (j - bup) / (iup - bup) * pixels[j, k] / 255d);//calcular alpha do topo tb
                            pixels[j, k] = pixelValue;
                        }
                    }
                    if (j > idown)
                    {
                        for (int k = bleft; k < bright; k++)
                        {
                            // Example: halfway between idown and bdown the factor is 0.5, so a
                            // stored 255 becomes 127.
                            pixelValue = (byte)(255d * ((1d - (j - idown) / (double)(bdown - idown)) * pixels[j, k] / 255d));
                            pixels[j, k] = pixelValue;
                        }
                    }
                }
                // Enumerating a two-dimensional array runs row by row, which matches the bitmap's
                // row-major layout. MaskIntensity scales every byte, so an intensity of 0.5 turns
                // 200 into 100.
                var pixelsLin = new byte[pixels.Length];
                int i = 0;
                foreach (var p in pixels)
                {
                    pixelsLin[i] = (byte)(cw.MaskIntensity.HasValue ? p * cw.MaskIntensity.Value : p);
                    i++;
                }

                // One block copy fits the locked bits because a 256-pixel, 8-bit row is already a
                // multiple of four bytes, so the stride adds no padding.
                var ibd = cw.Mask.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), cw.Mask.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, cw.Mask.PixelFormat);
                System.Runtime.InteropServices.Marshal.Copy(pixelsLin, 0, ibd.Scan0, pixelsLin.Length);
                cw.Mask.UnlockBits(ibd);
            }
            if (cw.VerticalFlip)
            {
                // Rotating 180 degrees and then flipping horizontally amounts to a vertical flip.
                cw.Mask.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
        }

        /// <summary>
        /// Merges a further configuration: empty input is ignored, and an empty current
        /// configuration is simply replaced. Otherwise the new names and descriptions are appended
        /// and each of its camera servers is added. ConfigurationLoaded is left unchanged, so an
        /// already loaded instance does not rebuild its masks from this call alone.
        /// </summary>
        public void AddCameraServerConfiguration(ICameraServerConfiguration config)
        {
            if (config == null ||
                config.CameraServerCollection == null ||
                config.CameraServerCollection.Count() == 0)
            {
                return;
            }

            if (CameraServerConfiguration == null ||
                CameraServerConfiguration.CameraServerCollection == null ||
                CameraServerConfiguration.CameraServerCollection.Count() == 0)
            {
                CameraServerConfiguration = config;
                return;
            }

            CameraServerConfiguration.Description += " &amp; " + config.Description;
            CameraServerConfiguration.Name += " + " + config.Name;

            foreach (var camC in config.CameraServerCollection)
            {
                CameraServerConfiguration.AddCameraServer(camC);
            }
        }

        /// <summary>
        /// Runs once per load. Work is skipped while ConfigurationLoaded is true, and the flag is
        /// set only after a complete pass.
        /// </summary>
        public void HandleCameraServerConfiguration()
        {
            bool hasLock = false;
            try
            {
                // Passing hasLock by reference lets the finally block release the monitor only if
                // it was actually taken.
                System.Threading.Monitor.Enter(_lock, ref hasLock);
                if (this.ConfigurationLoaded)
                {
                    return;
                }
                if (this.DefaultMask != null)
                {
                    DefaultMask.Dispose();
                    this.DefaultMask = null;
                }
                // Existing textures are disposed and their entries removed, so SetMask creates
                // fresh textures for cameras already present.
                foreach (var key in this.Masks.Keys)
                {
                    Masks[key].Dispose();
                }
                this.Masks.Clear();

                // Always true here, since DefaultMask was cleared just above. The default texture
                // is thus rebuilt on every load, from a white bitmap that converts to near-full
                // white.
                if (DefaultMask == null)
                {
                    var maskBitmap = CreateDefaultMask();
                    var alphaMaskGray = MakeGrayscale(maskBitmap);
                    DefaultMask = TextureFactory.CreateTexture(alphaMaskGray.Size, alphaMaskGray.PixelFormat);
                    DefaultMask.Upload(alphaMaskGray);
                    alphaMaskGray.Dispose();
                    maskBitmap.Dispose();
                }
                // Returning before ConfigurationLoaded is set means a later call with a filled
                // configuration still performs the full load.
                if (this.CameraServerConfiguration == null ||
                    this.CameraServerConfiguration.CameraServerCollection == null ||
                    this.CameraServerConfiguration.CameraServerCollection.Count() == 0)
                {
                    return;
                }

                var allCameraWindows = CameraServerConfiguration.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList();
                if (allCameraWindows.Count == 0)
                {
                    return;
                }

                // Servers of type "LadyBug" use embedded masks, but the match runs against windows
                // of all servers by stream index. A window from another server with the same
                // stream index is therefore handled here too. The resource name uses StreamIndex -
                // 1, so stream index 1 loads alphamask_0.jpg.
                foreach (var cameraServer in CameraServerConfiguration.CameraServerCollection)
                {
                    if (cameraServer.Type == "LadyBug")
                    {
                        var indexes = cameraServer.CameraWindowConfig.CameraWindowCollection.Select(x => x.StreamIndex);
                        foreach (CameraWindow cw in allCameraWindows)
                        {
                            if (cw != null && indexes.Contains(cw.StreamIndex))
                            {
                                if (cw.Mask == null)
                                {
                                    cw.Mask = CreateAlphaMask(GetType().Namespace + ".Resources.alphamask_" + (cw.StreamIndex - 1) + ".jpg");
                                }
                                cw.MaskValue = 1;
                                SetMask(cw.StreamIndex, cw.Mask);
                            }
                        }
                        // These windows have already been masked, so the generic blend path below
                        // is skipped.
                        continue;
                    }

                    foreach (var cw in cameraServer.CameraWindowConfig.CameraWindowCollection)
                    {
                        if (cw != null)
                        {
                            // For windows without the new parameters, the single MaskValue becomes
                            // all four blend widths with no crop. Windows using the new parameters
                            // get MaskValue 1 and keep their own crop and blend values.
                            if (!cw.UsesNewBlendingParameters())
                            {
                                UpdateBlendingParameters(cw);
                            }
                            else
                            {
                                cw.MaskValue = 1;
                            }
                            UpdateMask(cw, CameraServerConfiguration);
                            SetMask(cw.StreamIndex, cw.Mask);
                        }
                    }
                }

                // Automatic layout is skipped for configurations whose description ends with that
                // suffix.
                if (CameraServerConfiguration.Description == null ||
                    !CameraServerConfiguration.Description.EndsWith(" - stitched by hugin"))
                {
                    // Only when no window has a yaw or pitch are the windows spread over 240
                    // degrees. Example: four windows get yaw 0, 60, 120 and 180, with ResetMesh
                    // called after each change.
                    if (allCameraWindows.All(cw => cw.MeshYaw == 0 && cw.MeshPitch == 0))
                    {
                        var remainderAngle = (double)(360 - 120) / allCameraWindows.Count;
                        for (var i = 0; i < allCameraWindows.Count; i++)
                        {
                            allCameraWindows[i].MeshYaw = i * remainderAngle;
                            allCameraWindows[i].ResetMesh();
                        }
                    }

                    // Drawing order falls back to the stream index only when every window is still
                    // at zero.
                    if (allCameraWindows.All(cw => cw.DrawingOrder == 0))
                    {
                        foreach (CameraWindow cw in allCameraWindows)
                        {
                            cw.DrawingOrder = cw.StreamIndex;
                        }
                    }
                }
                ConfigurationLoaded = true;
            }
            finally
            {
                if (hasLock)
                {
                    System.Threading.Monitor.Exit(_lock);
                }
            }
        }

        /// <summary>
        /// Produces a 256×256 opaque white ARGB bitmap, which becomes the default mask after
        /// grayscale conversion.
        /// </summary>
        private Bitmap CreateDefaultMask()
        {
            Bitmap bmp = new Bitmap(256, 256, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bmp);
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Color.White);

            gfx.FillRectangle(brush, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), bmp.Size));
            gfx.Dispose();
            return bmp;
        }

        /// <summary>
        /// Reads the named embedded resource from this assembly and returns its grayscale
        /// conversion; the decoded color bitmap is disposed and the caller owns the result.
        /// </summary>
        private Bitmap CreateAlphaMask(string resourceName)
        {
            var asmbly = System.Reflection.Assembly.GetAssembly(typeof(RenderConfiguration));
            using (var strm = asmbly.GetManifestResourceStream(resourceName))
            {
                var maskBitmap = Image.FromStream(strm) as Bitmap;
                var alphaMaskGray = MakeGrayscale(maskBitmap);
                maskBitmap.Dispose();
                return alphaMaskGray;

            }
        }

        /// <summary>
        /// Converts any bitmap to bitmap 8 bit gray scale
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        static unsafe Bitmap MakeGrayscale(Bitmap bmp)
        {
            //http://stackoverflow.com/questions/6470060/how-to-convert-a-multi-channel-image-non-8bppindexed-to-a-grayscale-8bppindexe
            var xSize = bmp.Width;
            var ySize = bmp.Height;

            // Only 8-bit indexed, 24-bit RGB and the two 32-bit formats are handled; any other
            // format throws InvalidOperationException.
            var format = bmp.PixelFormat;
            Bitmap grayGO = new Bitmap(xSize, ySize, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            var pal = grayGO.Palette;
            for (int i1 = 0; i1 < 256; i1++)
            {
                Color p = Color.FromArgb(255, i1, i1, i1);
                pal.Entries[i1] = Color.FromArgb(255, i1, i1, i1);
            }
            grayGO.Palette = pal;

            // Indexed input is cloned and given the gray palette, so its existing indices are
            // reinterpreted as gray levels rather than converted.
            if (format == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                grayGO = (Bitmap)bmp.Clone();
                grayGO.Palette = pal;
                return grayGO;
            }

            int srcStride;
            int dstStride;

            int bWidth;
            switch (format)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    bWidth = 3;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    bWidth = 4;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    bWidth = 4;
                    break;
                default:
                    throw new InvalidOperationException("Image format not supported");
            }


            // Rows of both bitmaps can be padded, so each pixel address uses its own bitmap's
            // stride rather than the width.
            var src = bmp.LockBits(new Rectangle(0, 0, xSize, ySize), System.Drawing.Imaging.ImageLockMode.ReadOnly, format);
            var dst = grayGO.LockBits(new Rectangle(0, 0,
               xSize, ySize),
               System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            srcStride = src.Stride;
            dstStride = dst.Stride;


            var srcPtr = (byte*)src.Scan0.ToPointer();
            var dstPtr = (byte*)dst.Scan0.ToPointer();

            // x counts destination pixels at one byte each, while x1 advances through the source
            // by the bytes per pixel.
            if (bWidth == 3)
            {
                for (var y1 = 0; y1 < ySize; y1++)
                {
                    for (int x = 0, x1 = 0; x < xSize; x++)
                    {
                        dstPtr[y1 * dstStride + x] = (byte)(0.299f * srcPtr[y1 * srcStride + x1] + 0.587f * srcPtr[y1 * srcStride + x1 + 1] + 0.114f * srcPtr[y1 * srcStride + x1 + 2]);
                        x1 += 3;
                    }
                }
            }
            else
            {
                for (var y1 = 0; y1 < ySize; y1++)
                {
                    for (int x = 0, x1 = 0; x < xSize; x++)
                    {
                        // Bytes are stored as blue, green, red, alpha; the alpha byte scales the
                        // weighted gray, e.g. a value of 128 roughly halves the result.
                        dstPtr[y1 * dstStride + x] = (byte)(srcPtr[y1 * srcStride + x1 + 3] / 255f * (0.299f * srcPtr[y1 * srcStride + x1 + 2] + 0.587f * srcPtr[y1 * srcStride + x1 + 1] + 0.114f * srcPtr[y1 * srcStride + x1]));
                        x1 += 4;
                    }
                }
            }

            // Both bitmaps are unlocked before the result is returned, so the caller gets usable
            // images.
            bmp.UnlockBits(src);
            grayGO.UnlockBits(dst);
            return grayGO;

        }


        /// <summary>
        /// Null images are ignored. The first image for a camera ID creates and uploads a new
        /// texture, and later images are uploaded into the existing one.
        /// </summary>
        public void SetMask(int camID, System.Drawing.Bitmap image)
        {
            if (image != null)
            {
                if (!Masks.ContainsKey(camID))
                {
                    var texMask = TextureFactory.CreateTexture(image.Size, image.PixelFormat);
                    texMask.Upload(image);

                    Masks.Add(camID, texMask);
                }
                else
                {
                    Masks[camID].Upload(image);
                }
            }
        }


        /// <summary>
        /// Turns the single MaskValue into four equal blend widths with no crop; a missing
        /// MaskValue becomes 0. Example: a MaskValue of 15 gives a 15% blend on every side.
        /// </summary>
        private void UpdateBlendingParameters(ICameraWindow cw)
        {
            if (!cw.MaskValue.HasValue)
            {
                //painting nothing
                cw.MaskValue = 0;
            }
            cw.BlendLeft = cw.MaskValue;
            cw.BlendRight = cw.MaskValue;
            cw.BlendDown = cw.MaskValue;
            cw.BlendUp = cw.MaskValue;
            cw.CropDown = 0;
            cw.CropLeft = 0;
            cw.CropRight = 0;
            cw.CropUp = 0;
        }

        /// <summary>
        /// Clearing ConfigurationLoaded makes the next HandleCameraServerConfiguration call release
        /// the old textures and rebuild them for the new configuration.
        /// </summary>
        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            ConfigurationLoaded = false;
            CameraServerConfiguration = config;
        }

        #region dispose

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A repeated call does nothing. The first call releases the default texture, every stored
        /// mask texture and every window's mask bitmap while holding the shared lock.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                bool hasLock = false;
                try
                {
                    System.Threading.Monitor.Enter(_lock, ref hasLock);
                    if (DefaultMask != null)
                        DefaultMask.Dispose();
                    foreach (var key in this.Masks.Keys)
                    {
                        this.Masks[key].Dispose();
                    }
                    if (CameraServerConfiguration != null)
                    {
                        foreach (CameraWindow cw in CameraServerConfiguration.CameraServerCollection.SelectMany(cs => cs.CameraWindowConfig.CameraWindowCollection).ToList())
                        {
                            if (cw.Mask != null)
                            {
                                cw.Mask.Dispose();
                            }
                        }
                    }
                }
                finally
                {
                    if (hasLock)
                    {
                        System.Threading.Monitor.Exit(_lock);
                    }
                }
            }
            _disposed = true;
        }
        #endregion dispose
    }
}
