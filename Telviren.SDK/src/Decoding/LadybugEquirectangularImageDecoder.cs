/*
 * Decodes Ladybug camera frames into one equirectangular panorama bitmap through the native
 * Ladybug API. Decode pins the encoded bytes and builds a LadybugImage, or reuses one stored in
 * the codec. Under a static lock it then checks the calibration file, creates and configures the
 * native context when setup is not done, and runs ConvertToBitmaps. ConvertToBitmaps converts the
 * image, updates textures, sets the off-screen size, renders, and copies the native pixels into a
 * managed bitmap. A calibration change or Dispose calls DestroyContext and clears the setup flags,
 * so the next decode rebuilds the context.
 */
namespace Telviren.SDK.Decoding {
    using Telviren.SDK.Decoding.Codecs;
    using Telviren.SDK.Decoding.Ladybug;
    using Telviren.SDK.Decoding.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.IO;

    /// <summary>
    /// Shares one native context, calibration file and setup state across all instances through
    /// static fields; a static lock guards those statics when two decoders run at once.
    /// </summary>
    public unsafe class LadybugEquirectangularImageDecoder : IImageDecoder, IDisposable {
        /// <summary>
        /// Decode and Dispose take this lock before touching the static context, calibration and
        /// setup flags.
        /// </summary>
        private static readonly object _contextLock = new object();
        private readonly IDecodingOptions _options;
        /// <summary>
        /// Static, so the last decoder built with the two-argument constructor sets it for every
        /// instance; Setup applies it, so a new value reaches the native side only after the
        /// context is rebuilt.
        /// </summary>
        private static LadybugColorProcessingMethod colorProcessingMethod;

        /// <summary>
        /// IntPtr.Zero means no native context exists yet.
        /// </summary>
        private static IntPtr context = IntPtr.Zero;
        private static bool _setup = false;
        /// <summary>
        /// Calibration file loaded into the current shared context; CheckCalibration compares each
        /// instance's file against it.
        /// </summary>
        private static FileInfo _calibrationFile = null;
        private LadybugStippledFormat _stippledFormat = LadybugStippledFormat.LADYBUG_RGGB;
        /// <summary>
        /// Alpha masks are initialised once per context; DisposeContext clears this so a rebuilt
        /// context initialises them again.
        /// </summary>
        private static bool initializedAlphaMasks = false;
        /// <summary>
        /// Defaults only: ApplyLadybugEquirectangularDecodingOptions overwrites both sizes on every
        /// conversion.
        /// </summary>
        private static uint renderingWidth = 2048;
        private static uint renderingHeight = 1024;

        private readonly FileInfo calibrationFile;
        private readonly DirectoryInfo recordingDirectory;

        private static Func<Bitmap, IBitmapHandle> dgf;

        /// <summary>
        /// Leaves calibrationFile null, so each Decode through this instance clears the shared
        /// calibration and disposes the context; it does not set colorProcessingMethod.
        /// </summary>
        public LadybugEquirectangularImageDecoder(IDecodingOptions options) {
            _options = options;
        }

        /// <summary>
        /// The calibration path is the directory's full name plus ".cal", e.g. "/data/run1" gives
        /// "/data/run1.cal".
        /// </summary>
        public LadybugEquirectangularImageDecoder(IDecodingOptions options, DirectoryInfo recordingDirectory) : this(options) {
            colorProcessingMethod = DetermineColorProcessingMethod(options);
            if (recordingDirectory != null) {
                this.recordingDirectory = recordingDirectory;
                this.calibrationFile = new FileInfo(recordingDirectory.FullName + ".cal");
            }
        }

        /// <summary>
        /// Runs under _contextLock before Setup, because disposing the context here is what makes
        /// Setup reload a different calibration. If this instance's file differs from the shared
        /// one but does not exist on disk, the shared state is left untouched.
        /// </summary>
        private void CheckCalibration() {
            if (this.calibrationFile != null) {
                if (_calibrationFile == null || !_calibrationFile.Equals(this.calibrationFile)) {
                    if (this.calibrationFile.Exists) {
                        _calibrationFile = this.calibrationFile;
                        DisposeContext();
                    }
                }
            }
            else {
                _calibrationFile = null;
                DisposeContext();
            }
        }

        /// <summary>
        /// Sizes follow the shared colour method, not the options: a compressed method halves the
        /// source, e.g. 2448×2048 becomes 1224×1024.
        /// </summary>
        private void ApplyLadybugEquirectangularDecodingOptions(LadybugImage image) {
            uint destinationCols = 0, destinationRows = 0;
            if (IsCompressed(colorProcessingMethod)) {
                destinationCols = image.uiCols / 2;
                destinationRows = image.uiRows / 2;
            }
            else {
                destinationCols = image.uiCols;
                destinationRows = image.uiRows;
            }
            if (!initializedAlphaMasks) {
                // Uses the destination size of the first frame after setup; later frames with
                // other sizes reuse those masks.
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.InitializeAlphaMasks(context, destinationCols, destinationRows, false));
                initializedAlphaMasks = true;
            }
            // Default panorama is 2:1 from the destination width, e.g. 1224 columns gives
            // 2448×1224.
            renderingWidth = destinationCols * 2;
            renderingHeight = destinationCols;
            // Option types other than LadybugEquirectangularDecodingOptions keep that 2:1 default
            // and set no tone mapping.
            if (!(this._options is LadybugEquirectangularDecodingOptions)) {
                return;
            }
            var op = (LadybugEquirectangularDecodingOptions)this._options;
            if (op.LadybugToneMappingParams.HasValue) {
                LadybugToneMappingParams ltmp = op.LadybugToneMappingParams.Value;
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.SetToneMappingParams(context, ref ltmp));
            }
            if (op.EquirectangularSize.HasValue) {
                Size eqsize = op.EquirectangularSize.Value;
                if (!eqsize.IsEmpty) {
                    double renderingDim = 0.0;
                    // Width is rounded to the nearest power of two in log2 and used for both
                    // sides, e.g. width 3000: log2 ≈ 11.55, rounds to 12, giving 4096×4096; the
                    // height is not read.
                    double renderingDimLog = Math.Log(eqsize.Width, 2);
                    renderingDim = Math.Pow(2.0, Math.Round(renderingDimLog));
                    renderingWidth = (uint)renderingDim;
                    renderingHeight = (uint)renderingDim;
                }
            }
        }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage) {
            return Decode(encodedImage, _options);
        }

        /// <summary>
        /// A null encodedImage yields an empty list.
        /// </summary>
        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options) {
            var output = new List<IBitmapHandle>();
            IEnumerable<Bitmap> images = null;
            if (encodedImage != null) {
                // The pin must cover conversion too, because the LadybugImage's pData points into
                // this array.
                fixed (byte* ptr = encodedImage.ImageData) {
                    LadybugImage ladybugImage = DeserializeImage(ptr, encodedImage.ImageData.Length, (LadybugImageCodec)encodedImage.Codec);
                    // Calibration is checked before IsSetup because it may dispose the context and
                    // clear _setup.
                    lock (_contextLock) {
                        CheckCalibration();
                        if (!IsSetup())
                            Setup();
                        images = ConvertToBitmaps(ladybugImage, options);
                    }
                }
                if (images != null) {
                    // AddRange enumerates at once, so each bitmap is wrapped here.
                    output.AddRange(images.Select(bm =>
                        new BitmapHandle(bm, true) { Width = bm.Width, Height = bm.Height, PixelFormat = bm.PixelFormat }
                       )
                    );
                }
            }
            return output;
        }

        private static bool IsSetup() {
            return _setup;
        }

        /// <summary>
        /// A stored SourceLadybugImage is returned as is and the data pointer is not used.
        /// Otherwise the built image points into the caller's pinned buffer and is valid only while
        /// that pin holds.
        /// </summary>
        private unsafe LadybugImage DeserializeImage(byte* data, int dataLength, LadybugImageCodec codec) {
            
            // return stored Source Ladybug Image if exists
            if (codec.SourceLadybugImage != null)
                return codec.SourceLadybugImage.Value;

            var image = new LadybugImage() {
                pData = data,
                bStippled = codec.Stippled,
                dataFormat = (LadybugDataFormat)codec.DataFormat,
                resolution = (LadybugResolution)codec.Resolution,
                uiCols = codec.Columns,
                uiFullCols = codec.FullColumns,
                uiDataSizeBytes = (uint)dataLength,
                uiRows = codec.Rows,
                uiFullRows = codec.FullRows,
                stippledFormat = codec.StippledFormat,
                imageInfo = codec.ImageInfo,
                imageBorder = codec.Border,
                imageHeader = codec.Header
            };

            return image;
        }

        /// <summary>
        /// Steps run in order on a new context: load calibration if one is set, enable alpha
        /// masking, select panoramic output, apply the colour method. _setup becomes true only
        /// after every step returns LADYBUG_OK.
        /// </summary>
        public static void Setup() {
            LadybugError err = Telviren.SDK.Decoding.Ladybug.Ladybug.CreateContext(out context);
            HandleError(err);
            if (_calibrationFile != null) {
                Console.WriteLine("Load configuration file...");
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.LoadConfig(context, _calibrationFile.FullName));
            }
            HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.SetAlphaMasking(context, true));
            HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.ConfigureOutputImages(context,(uint)LadybugOutputImage.LADYBUG_PANORAMIC));
            HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.SetColorProcessingMethod(context, colorProcessingMethod));
            _setup = true;
        }

        /// <summary>
        /// 12- and 16-bit formats render textures as BGRU16 and 8-bit formats as BGRU, both with an
        /// unspecified requested format. Any other format writes a message to the console and, when
        /// a recording directory is known, appends it to "&lt;directory&gt;.log", then falls back
        /// to BGRU for both.
        /// </summary>
        private void GuessConvertedPixelFormat(LadybugImage image, out LadybugPixelFormat pixelFormat, out LadybugPixelFormat requestedPixelFormat) {            
            switch (image.dataFormat) {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                    pixelFormat = LadybugPixelFormat.LADYBUG_BGRU16;
                    requestedPixelFormat = LadybugPixelFormat.LADYBUG_UNSPECIFIED_PIXEL_FORMAT;
                    break;
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8:
                    pixelFormat = LadybugPixelFormat.LADYBUG_BGRU;
                    requestedPixelFormat = LadybugPixelFormat.LADYBUG_UNSPECIFIED_PIXEL_FORMAT;
                    break;
                default:
                    Console.Write("Unsupported LadybugDataFormat");
                    if (recordingDirectory != null) {
                        using (StreamWriter w = File.AppendText(recordingDirectory.FullName + ".log")) {
                            w.WriteLine("Unsupported LadybugDataFormat");
                        }
                    }
                    pixelFormat = LadybugPixelFormat.LADYBUG_BGRU;
                    requestedPixelFormat = LadybugPixelFormat.LADYBUG_BGRU;
                    break;
            }
        }

        /// <summary>
        /// Size and tone-mapping values come from the constructor's options through
        /// ApplyLadybugEquirectangularDecodingOptions, not from the options argument. The native
        /// calls must stay in this order, since each stage feeds the next.
        /// </summary>
        public Bitmap[] ConvertToBitmaps(LadybugImage image, IDecodingOptions options) {
            LadybugPixelFormat pixelFormat, requestedPixelFormat;
            GuessConvertedPixelFormat(image, out pixelFormat, out requestedPixelFormat);            
            ApplyLadybugEquirectangularDecodingOptions(image);
            LadybugError err = Telviren.SDK.Decoding.Ladybug.Ladybug.ConvertImage(context, ref image, null, requestedPixelFormat);
            HandleError(err);
            err = Telviren.SDK.Decoding.Ladybug.Ladybug.UpdateTextures(context, 6, null, pixelFormat);
            HandleError(err);
            err = Telviren.SDK.Decoding.Ladybug.Ladybug.SetOffScreenImageSize(context, LadybugOutputImage.LADYBUG_PANORAMIC, renderingWidth, renderingHeight);
            HandleError(err);
            LadybugProcessedImage processedImage;
            err = Telviren.SDK.Decoding.Ladybug.Ladybug.RenderOffScreenImage(context, LadybugOutputImage.LADYBUG_PANORAMIC, LadybugPixelFormat.LADYBUG_BGR, out processedImage);
            HandleError(err);
            // This bitmap wraps the native render buffer at three bytes per pixel without copying
            // it, so it must not outlive the next native call.
            Bitmap temp = new Bitmap((int)processedImage.uiCols, (int)processedImage.uiRows, 3 * (int)processedImage.uiCols, PixelFormat.Format24bppRgb, (IntPtr)processedImage.pData);
            Bitmap ownedBitmap;
            // Copying and cloning gives a bitmap that owns its pixels, so the native buffer can be
            // reused after temp is disposed.
            using (var copy = new Bitmap(temp)) {
                ownedBitmap = copy.Clone(new Rectangle(0, 0, temp.Width, temp.Height), temp.PixelFormat);
            }
            temp.Dispose();
            return new Bitmap[] { ownedBitmap };
        }

        /// <summary>
        /// Only MONO and DOWNSAMPLE4 count as compressed, halving the destination columns and rows.
        /// </summary>
        private bool IsCompressed(LadybugColorProcessingMethod colorProcessingMethod) {
            switch (colorProcessingMethod) {
                case LadybugColorProcessingMethod.LADYBUG_MONO:
                case LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4:
                    return true;
                default:
                    return false;
            }
        }

        private LadybugColorProcessingMethod DetermineColorProcessingMethod(IDecodingOptions options) {
            // Quality above 50 picks RIGOROUS; 50 or below, e.g. exactly 50, picks DOWNSAMPLE4.
            if (options.ImageQuality > 50) {
                return LadybugColorProcessingMethod.LADYBUG_RIGOROUS;
            }
            else {
                return LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4;
            }
        }


        /// <summary>
        /// Any status other than LADYBUG_OK becomes an Exception whose message is the enum name,
        /// aborting the current step.
        /// </summary>
        private static void HandleError(LadybugError error) {
            if (error != LadybugError.LADYBUG_OK) {
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// If DestroyContext throws, the handle is zeroed so no later call uses it. Both flags are
        /// cleared either way, so the next Decode runs Setup and initialises alpha masks again.
        /// </summary>
        private static void DisposeContext() {
            if (context != IntPtr.Zero) {
                try {
                    Telviren.SDK.Decoding.Ladybug.Ladybug.DestroyContext(ref context);
                }
                catch {
                    context = IntPtr.Zero;
                }
            }
            _setup = false;
            initializedAlphaMasks = false;
        }

        /// <summary>
        /// The context is shared, so disposing one decoder tears it down for every instance; the
        /// next Decode on any instance recreates it.
        /// </summary>
        public void Dispose() {
            lock (_contextLock) {
                DisposeContext();
            }
        }
    }
}
