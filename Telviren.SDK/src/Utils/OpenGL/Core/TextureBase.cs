using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;
using Telviren.SDK.Decoding.Interfaces.Media;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Utils.OpenGL.Core
{
    /// <summary>
    /// Base for textures held on the graphics card. Subclasses supply Upload(IntPtr), and every
    /// other upload path funnels its pixel pointer into it.
    /// </summary>
    internal abstract class TextureBase : ITexture
    {
        #region Internal class
        /// <summary>
        /// Pass-through converter, chosen when the requested size already fits within the card's
        /// maximum texture size.
        /// </summary>
        private class Original : Converter
        {
            public Bitmap Convert(Bitmap bitmap)
            {
                return bitmap;
            }
        }

        /// <summary>
        /// Scales each uploaded bitmap to one fixed size. It keeps the last result so it can
        /// dispose it on the next call.
        /// </summary>
        private class Resize : Converter
        {
            private Size _convertSize;
            private Bitmap _converted;
            public Resize(Size size)
            {
                _convertSize = size;
                // Placeholder so the first Convert call has something to dispose.
                _converted = new Bitmap(1, 1);
            }
            public Bitmap Convert(Bitmap bitmap)
            {
                // The bitmap returned by the previous call becomes invalid here, so callers must
                // not hold on to it across uploads.
                _converted.Dispose();
                _converted = new Bitmap(bitmap, _convertSize);
                return _converted;
            }
        }

        /// <summary>
        /// Byte buffer wrapper. Dispose only drops the reference, because the array is managed
        /// memory.
        /// </summary>
        private class InternalRawData : IRawData<byte[]>
        {
            public InternalRawData(uint size)
            {
                Data = new byte[size];
            }

            public byte[] Data
            {
                get;
                set;
            }

            public void Dispose()
            {
                Data = null;
            }
        }

        /// <summary>
        /// Image description used when reading a texture back. Stride is passed in by the caller
        /// rather than derived from width.
        /// </summary>
        private class InternalDecodedImage : IDecodedImage<byte[]>
        {
            private byte[] _buffer;

            public InternalDecodedImage(uint width, uint height, uint stride, PixelFormatType pixelFormat)
            {
                Width = width;
                Height = height;
                Stride = stride;
                PixelFormat = pixelFormat;
            }

            public uint Width
            {
                get;
                private set;
            }

            public uint Height
            {
                get;
                private set;
            }

            public uint Stride
            {
                get;
                private set;
            }

            public PixelFormatType PixelFormat
            {
                get;
                private set;
            }

            public void Dispose()
            {
            }

            public IRawData<byte[]> Data
            {
                get 
                {
                    // Each read of Data wraps one buffer of Height * Stride bytes, allocated on
                    // first use, so the data written through one instance is seen by the next read.
                    if (_buffer == null)
                        _buffer = new byte[Height * Stride];
                    return new InternalRawData(0) { Data = _buffer };
                }
            }
        }

        #endregion

        #region Private interface
        private interface Converter
        {
            Bitmap Convert(Bitmap bitmap);
        }
        #endregion

        #region Private variables
        private Converter _converter;
        private bool _disposed = false;
        #endregion

        #region Public variables
        /// <summary>
        /// Gets and sets the texture ID
        /// </summary>
        public int TextureID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the dimension of the texture 
        /// </summary>
        public Size Size
        {
            get;
            private set;
        }  
        #endregion
        
        #region Protected variables
        /// <summary>
        /// Gets and sets the superior dimension for textures for this machine
        /// </summary>
        protected Size MaxTextureSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the pixelformat of the texture
        /// </summary>
        protected PixelInternalFormat InternalFormat
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the pixeltype of the texture
        /// </summary>
        protected OpenTK.Graphics.OpenGL.PixelFormat Format
        {
            get;
            private set;
        }

        private PixelType PType
        {
            get;
            set;
        }

        private int UnPackAlligment
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the component type of the pixel data handed to and read from the texture: 2-byte
        /// components for Luminance16, single bytes otherwise
        /// </summary>
        protected PixelType DataType
        {
            get { return PType == PixelType.UnsignedShort ? PType : PixelType.UnsignedByte; }
        }

        /// <summary>
        /// Gets the bytes needed per pixel
        /// </summary>
        protected uint BytesPerPixel
        {
            get;
            private set;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Copy the bitmap to the uploaded texture.
        /// Assumption the pixelformat does equal the created texture pixelformat.
        /// If not there will be a crash.
        /// </summary>
        /// <param name="bitmap">position to upload</param>
        public void Upload(Bitmap bitmap)
        {
            // Before the constructor has generated a texture, or after Dispose sets the ID to 0,
            // this upload does nothing.
            if (TextureID <= 0)
                return;

            //Create a converted image if necissary. Will immediately return the original if not required.
            Bitmap converted = _converter.Convert(bitmap);

            //Lock the converted bitmap in memory for transferring to the video card. If the original bitmap was returned it will lock that.
            BitmapData data = converted.LockBits(
                new Rectangle(0, 0, converted.Width, converted.Height),
                ImageLockMode.ReadOnly, converted.PixelFormat);

            //Upload the converted bitmap to the texture on the video card.
            Upload(data.Scan0);

            //Unlock the bitmap from memory.
            converted.UnlockBits(data);
        }

        /// <summary>
        /// Activate the texture
        /// </summary>
        public void Enable()
        {
            GL.BindTexture(TextureTarget.Texture2D, TextureID);
        }

        /// <summary>
        /// Deactivate the texture
        /// </summary>
        public void Disable()
        {
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        /// <summary>
        /// Upload the data to a region og the texture. 
        /// </summary>
        /// <param name="image">The decoded image to upload</param>
        public unsafe void Upload(IDecodedImage<byte[]> image)
        {
            // Pinning keeps the array from moving while the subclass reads through the pointer.
            using (IRawData<byte[]> data = image.Data)
            {
                fixed (byte* pdata = data.Data)
                {
                    Upload((IntPtr)pdata);
                }
            }
        }

        public void Upload(IDecodedImage<IntPtr> image)
        {
            using (IRawData<IntPtr> data = image.Data)
            {
                Upload(data.Data);
            }
        }

        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Overridables
        /// <summary>
        /// Called when the consument wants to Uplad data pointed to by the data param.
        /// There is no guarantee that the array that the data points to is intact when the function exits.
        /// So make sure to upload any data that remains needed. Also. The application is responsble for locking
        /// and unlocking the data if the handle creation flag was not specified
        /// </summary>
        /// <param name="data"></param>
        public abstract void Upload(IntPtr data);
        #endregion

        #region Constructors
        public TextureBase(IDecodedImage<byte[]> image)
            : this(new Size((int)image.Width, (int)image.Height),
                   PixelFormatConverter(image.PixelFormat))
        {
        }

        public TextureBase(IDecodedImage<IntPtr> image)
            :this(new Size((int)image.Width, (int)image.Height),
                  PixelFormatConverter(image.PixelFormat))
        {
        }

        /// <summary>
        /// Create a texture
        /// </summary>
        /// <param name="size">The size of the pixel data</param>
        /// <param name="format">The internal pixel format of the texture</param>
        public unsafe TextureBase(Size size, PixelInternalFormat format)
        {
            // Sized 2 although GetInteger writes only one value for MaxTextureSize.
            int[] param = new int[2];
            fixed (int* p = param)
            {
                GL.GetInteger(GetPName.MaxTextureSize, p);
            }
            
            //All textures are square
            MaxTextureSize = new Size(param[0], param[0]);

            this.InternalFormat = format;

            this.Size = size;
            this.TextureID = 0;

            // Resize keeps the aspect ratio by using the smaller scale factor. For example, with a
            // limit of 4096, an 8192x2048 image gives scales 0.5 and 2.0, so the target is
            // 4096x1024.
            if (Size.Width <= MaxTextureSize.Width && Size.Height <= MaxTextureSize.Height)
            {
                _converter = new Original();
            }
            else
            {
                // This branch is reached only when one side exceeds the limit, so at least one
                // scale factor is below 1.
                double scaleWidth = MaxTextureSize.Width / (double)Size.Width;
                double scaleHeight = MaxTextureSize.Height / (double)Size.Height;
                if (scaleWidth < scaleHeight)
                {
                    Size = new Size(MaxTextureSize.Width, (int)(Size.Height * scaleWidth));
                }
                else
                {
                    Size = new Size((int)(Size.Width * scaleHeight), MaxTextureSize.Height);
                }
                // The texture takes the scaled size, so its storage and uploads match the
                // converted bitmaps.
                _converter = new Resize(Size);
            }

            //Generate the OpenGL texture
            switch (InternalFormat)
            {
                case PixelInternalFormat.Alpha:
                    Format = OpenTK.Graphics.OpenGL.PixelFormat.Alpha;
                    BytesPerPixel = 1;
                    PType = PixelType.UnsignedByte;
                    UnPackAlligment = 1;
                    break;
                // This case reads each pixel as one 2-byte luminance component.
                case PixelInternalFormat.Luminance16:
                    Format = OpenTK.Graphics.OpenGL.PixelFormat.Luminance;
                    BytesPerPixel = 2;
                    PType = PixelType.UnsignedShort;
                    UnPackAlligment = 1;
                    break;
                // System.Drawing stores 24 and 32 bpp pixels in blue-green-red order, which is why
                // Bgr and Bgra are used. Rows of 3-byte pixels need an alignment of 1, unlike the
                // 4 used for Rgba.
                case PixelInternalFormat.Rgb:
                    Format = OpenTK.Graphics.OpenGL.PixelFormat.Bgr;
                    BytesPerPixel = 3;
                    PType = PixelType.UnsignedByte;
                    UnPackAlligment = 1;
                    break;
                case PixelInternalFormat.Rgba:
                    Format = OpenTK.Graphics.OpenGL.PixelFormat.Bgra;
                    BytesPerPixel = 4;
                    PType = PixelType.UnsignedInt8888;
                    UnPackAlligment = 4;
                    break;
            }
            GL.Enable(EnableCap.Texture2D);
            TextureID = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, TextureID);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)All.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)All.Linear);
            // The unpack alignment must be set before TexImage2D so that rows are read with the
            // matching padding.
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, UnPackAlligment);
            // Storage is allocated at Size with no data, and content comes later through Upload.
            // The Resize converter produces bitmaps of this size.
            GL.TexImage2D(TextureTarget.Texture2D, 0,
                          InternalFormat,
                          Size.Width, Size.Height, 0,
                          Format, PType, IntPtr.Zero);
            // The texture is unbound again so creating it does not change which texture is active.
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        /// <summary>
        /// Formats not matched below map to Rgba.
        /// </summary>
        private static PixelInternalFormat PixelFormatConverter(PixelFormatType input)
        {
            PixelInternalFormat retval = PixelInternalFormat.Rgba;
            switch (input)
            {
                case PixelFormatType.Alpha8:
                    retval = OpenTK.Graphics.OpenGL.PixelInternalFormat.Alpha;
                    break;
                case PixelFormatType.Gray16:
                    retval = OpenTK.Graphics.OpenGL.PixelInternalFormat.Luminance16;
                    break;
                case PixelFormatType.RgbA24:
                    retval = OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgb;
                    break;
                case PixelFormatType.RgbP8:
                    retval = OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgba;
                    break;
            }
            return retval;
        }

        /// <summary>
        /// De-allocate the OpenGL data
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Guarded so that repeated Dispose calls delete the texture only once.
            if (_disposed) return;

            if (disposing)
            {
                // Delete texture
                if (TextureID > 0)
                    GL.DeleteTexture(TextureID);

                TextureID = 0;
            }

            _disposed = true;
        }
        #endregion

        #region Conversion

        public Bitmap GetBitmap()
        {
            Enable();

            // Formats with no match in the mapping default to 24 bpp.
            Bitmap bitmap = new Bitmap(Size.Width, Size.Height, OpenGLInternalFormatToCSharp(InternalFormat));

            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, bitmap.PixelFormat);

            // Rows are packed to four bytes on read-back, which matches the bitmap stride.
            GL.PixelStore(PixelStoreParameter.PackAlignment, 4);
            byte[] pixels = new byte[data.Stride * Size.Height];

            GL.GetTexImage(TextureTarget.Texture2D, 0, Format, DataType, pixels);
            // The copy runs straight into Scan0 in one block, since both buffers use the same
            // padded row length.
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            bitmap.UnlockBits(data);
            Disable();

            return bitmap;
        }

        public IDecodedImage<byte[]> GetDecodedImage()
        {
            Enable();

            // The value passed as stride is the size of one row, packed with the upload alignment.
            IDecodedImage<byte[]> image = new InternalDecodedImage((uint)Size.Width, (uint)Size.Height, (uint)(Size.Width * BytesPerPixel), OpenGLInternalFormatToPixelFormat(InternalFormat));
            GL.PixelStore(PixelStoreParameter.PackAlignment, UnPackAlligment);
            using (IRawData<byte[]> data = image.Data)
            {
                GL.GetTexImage(TextureTarget.Texture2D, 0, Format, DataType, data.Data);
            }
            GL.PixelStore(PixelStoreParameter.PackAlignment, 4);
            Disable();

            return image;
        }

        private System.Drawing.Imaging.PixelFormat OpenGLInternalFormatToCSharp(PixelInternalFormat format)
        {
            System.Drawing.Imaging.PixelFormat retval = System.Drawing.Imaging.PixelFormat.Format24bppRgb;

            switch (format)
            {
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Alpha:
                    retval = System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Luminance16:
                    retval = System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgba:
                    retval = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgb:
                    retval = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                    break;

            }

            return retval;
        }

        private PixelFormatType OpenGLInternalFormatToPixelFormat(PixelInternalFormat format)
        {
            PixelFormatType retval = PixelFormatType.RgbA24;

            switch (format)
            {
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Alpha:
                    retval = PixelFormatType.Alpha8;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Luminance16:
                    retval = PixelFormatType.Gray16;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgba:
                    retval = PixelFormatType.RgbA32;
                    break;
                case OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgb:
                    retval = PixelFormatType.Rgb24;
                    break;
            }

            return retval;
        }

        #endregion
    }
}
