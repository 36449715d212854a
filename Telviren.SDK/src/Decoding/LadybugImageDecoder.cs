/*
 * Decodes Ladybug camera frames into bitmaps through a native Ladybug context created and
 * configured once per decoder instance. Construction clones the options, creates the context and
 * pushes colour adjustment settings into it; if a calibration file is found, the context is
 * destroyed and rebuilt with that calibration loaded. Each Decode call pins the encoded bytes and
 * turns the codec fields into a LadybugImage. Under one shared lock it may swap some sensor JPEGs
 * for embedded placeholder images, then hands the image to ConvertToBitmaps. The adjustment
 * settings are kept in step in both directions: Setup copies the context's values into the
 * options, and a change of options pushes them back into the context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZedGraph;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using Telviren.SDK.Decoding.Codecs;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Ladybug;
using LadybugDataFormat = Telviren.SDK.Decoding.Ladybug.LadybugDataFormat;
using LadybugResolution = Telviren.SDK.Decoding.Ladybug.LadybugResolution;

namespace Telviren.SDK.Decoding
{
    public partial class LadybugImageDecoder : IImageDecoder, IDisposable
    {
        /// <summary>
        /// A copy of the bytes that are used to decode the images
        /// </summary>
        byte[] _imageData;

        /// <summary>
        /// Lists the six rectified camera outputs in camera order, so index N holds the value for
        /// camera N.
        /// </summary>
        private static readonly LadybugOutputImage[] RectifiedCamEnumValues = new LadybugOutputImage[] { LadybugOutputImage.LADYBUG_RECTIFIED_CAM0, LadybugOutputImage.LADYBUG_RECTIFIED_CAM1, LadybugOutputImage.LADYBUG_RECTIFIED_CAM2, LadybugOutputImage.LADYBUG_RECTIFIED_CAM3, LadybugOutputImage.LADYBUG_RECTIFIED_CAM4, LadybugOutputImage.LADYBUG_RECTIFIED_CAM5 };

        /// <summary>
        /// Cleared in Dispose along with the native context.
        /// </summary>
        byte[] _textureBuffer; // texture buffer for jpeg decoder
        byte[] _converTextureBuffer; // texture buffer for jpeg decoder
        /// <summary>
        /// Ladybug context object
        /// </summary>
        private IntPtr _ladybugContext = IntPtr.Zero;

        /// <summary>
        /// Convenience to track if the decoder has been configured
        /// </summary>
        private bool _setup = false;

        /// <summary>
        /// Optional calibration file
        /// </summary>
        private FileInfo _calibrationFile;

        /// <summary>
        /// Decoding options
        /// </summary>
        DecodingOptions _options;

        /// <summary>
        /// Guards the native context: setup, teardown and each decode run while holding it, so one
        /// context is never rebuilt while it is decoding.
        /// </summary>
        object _lock = new object();

        public IDecodingOptions Options
        {
            get
            {
                // Returns the stored clone itself rather than a copy, so any change made through
                // this reference reaches the decoder's settings directly.
                return _options;
            }
        }

        /// <summary>
        /// Whether Setup asks the context for rectified output of all cameras; this only happens
        /// when a calibration file has also been found.
        /// </summary>
        bool _rectify;

        string _telvirenLadybugFullAdjustmentParameterFilename = "TelvirenLadybugFullAdjustmentParameters.xml";
        /// <summary>
        /// Per-user application data folder; SetAdjustmentParameters looks here for the adjustment
        /// XML file.
        /// </summary>
        string _applicationDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Telviren View and Explore");

        /// <summary>
        /// LadybugColorProcessingMethod for the current decoding context
        /// </summary>
        LadybugColorProcessingMethod? _colorProcessingMethod = null;

        /// <summary>
        /// Colour tile format given to the context at setup; each image's own stippled format is
        /// set separately in DeserializeImage.
        /// </summary>
        LadybugStippledFormat _stippledFormat = LadybugStippledFormat.LADYBUG_RGGB;

        /// <summary>
        /// Cache of embedded placeholder JPEGs keyed by resource name, filled lazily by Patch and
        /// kept for the decoder's lifetime.
        /// </summary>
        Dictionary<string, byte[]> _resourceImages = new Dictionary<string, byte[]>();

        public LadybugImageDecoder(IDecodingOptions options, bool rectify)
        {
            // The options are cloned, so later changes to the caller's object do not reach this
            // decoder unless passed to Decode.
            _options = (DecodingOptions)options.Clone();
            _rectify = rectify;
            lock (_lock)
            {
                // IsSetup only reports _setup, which is still false here, so a new instance always
                // creates its context at this point.
                if (!IsSetup(options))
                {
                    Setup();
                }
            }
        }

        /// <summary>
        /// Runs the basic constructor first, so a context already exists before the calibration
        /// search begins.
        /// </summary>
        public LadybugImageDecoder(IDecodingOptions options, bool rectify, System.IO.DirectoryInfo recordingDirectory) : this(options, rectify)
        {
            if (recordingDirectory != null)
            {
                if (recordingDirectory.Exists)
                {
                    // Takes the first .cal file the directory listing returns; if the directory
                    // itself is missing, its parent is searched instead.
                    _calibrationFile = recordingDirectory.GetFiles("*.cal").FirstOrDefault();
                }
                else if (recordingDirectory.Parent.Exists)
                {
                    _calibrationFile = recordingDirectory.Parent.GetFiles("*.cal").FirstOrDefault();
                }
            }
            if (_calibrationFile != null)
            {
                lock (_lock)
                {
                    // The context from the chained constructor was created without calibration, so
                    // it is destroyed and Setup runs again to load the .cal file and, if asked,
                    // rectified output.
                    Telviren.SDK.Decoding.Ladybug.Ladybug.DestroyContext(ref _ladybugContext);
                    Setup();
                }
            }
        }

        public IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage)
        {
          return this.Decode(encodedImage, _options);
        }

        public unsafe IEnumerable<IBitmapHandle> Decode(IEncodedImage encodedImage, IDecodingOptions options)
        {
            // This is a reference check. _options holds a clone, so an options object from outside
            // never matches it, and every such call re-clones and pushes the settings to the
            // context. The one-argument overload passes _options and skips this.
            if(options != _options)
            {
                _options = (DecodingOptions)options.Clone();
                UpdateAdjustmentParameters(_ladybugContext);
            }
            List<IBitmapHandle> bitmapHandles = new List<IBitmapHandle>();
            if (encodedImage != null)
            {
                IEnumerable<Bitmap> bitmaps;
                LadybugImage image;
                // The encoded bytes stay pinned for the whole decode, because the LadybugImage
                // built next holds a raw pointer into them.
                fixed (byte* imageData = encodedImage.ImageData)
                {
                    image = this.DeserializeImage(imageData, encodedImage.ImageData.Length, (LadybugImageCodec)encodedImage.Codec);
                    // lock the context while decoding the image
                    lock (_lock)
                    {
                        LadybugVersion ladybugVersion = LadybugDecoderUtils.version(ref image);
                        bool highBitDepth = dataFormat.isHighBitDepth(image.dataFormat);
                        bool patched = false;
                        // Only Ladybug5p and Ladybug6 frames go through the JPEG patching step;
                        // other versions decode straight from the pinned input.
                        if (ladybugVersion == LadybugVersion.Ladybug5p || ladybugVersion == LadybugVersion.Ladybug6)
                        {
                            patched = this.Patch(ref encodedImage, ladybugVersion, highBitDepth);
                        }
                        // Pinning a null _imageData just gives a null pointer, which is used only
                        // when Patch has filled the buffer. Once patched, pData is redirected to
                        // the copy, while uiDataSizeBytes keeps the input length.
                        fixed (byte* patchedData = _imageData)
                        {
                            if (patched)
                            {
                                image.pData = patchedData;
                            }
                            bitmaps = this.ConvertToBitmaps(image, options);
                        }
                    }

                }
                if (bitmaps != null)
                {
                    // Each bitmap is wrapped with its own width, height and pixel format. A null
                    // encoded image or a null result from ConvertToBitmaps yields an empty list,
                    // not null.
                    bitmapHandles.AddRange(bitmaps.Select(bm => new BitmapHandle(bm, true) { Width = bm.Width, Height = bm.Height, PixelFormat = bm.PixelFormat }));
                }
            }
            return bitmapHandles;
        }

        private bool IsSetup(IDecodingOptions options)
        {
            // The options argument is not consulted; the answer depends only on whether Setup has
            // completed.
            return this._setup;
        }

        private unsafe bool Patch(ref IEncodedImage image, LadybugVersion version, bool highBitDepth)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string resource = "";
            bool patched = false;
            // The placeholder is chosen by camera version and bit depth, for example Ladybug6 with
            // high bit depth uses the 2048x1496_12 image. Other versions leave the name empty.
            switch (version)
            {
                case LadybugVersion.Ladybug5p:
                    resource = highBitDepth ? "1232x1024_12.jpg" : "1232x1024_8.jpg";
                    break;
                case LadybugVersion.Ladybug6:
                    resource = highBitDepth ? "2048x1496_12.jpg" : "2048x1496_8.jpg";
                    break;
            }
            // The first manifest resource whose name contains the chosen name is read once and
            // cached; First throws if no resource name matches.
            if (!_resourceImages.ContainsKey(resource))
            {
                // Get the correct image to use based on the version of ladybug
                using (Stream resourcestream = asm.GetManifestResourceStream(asm.GetManifestResourceNames().Where(x => x.Contains(resource)).First()))
                using (MemoryStream resourceMemory = new MemoryStream())
                {
                    resourcestream.CopyTo(resourceMemory);
                    _resourceImages[resource] = resourceMemory.ToArray();
                }
            }

            // Check which images need to be replaced
            CompressedImageDataHeader header = image.ImageData.ToStruct<CompressedImageDataHeader>(0);
            // The header is read from offset 0 of the encoded bytes. Its Patch method receives the
            // placeholder's length and returns the sensor indices whose JPEG slots are to be
            // overwritten.
            HashSet<int> patchSet = header.Patch((uint)_resourceImages[resource].Length);
            if (patchSet.Count > 0)
            {
                // The scratch buffer grows to twice the input size when too small and is reused
                // otherwise. A 1,000,000-byte frame on an empty buffer allocates 2,000,000 bytes,
                // so a later 1,500,000-byte frame fits without a new allocation.
                if (_imageData == null || _imageData.Length < image.ImageData.Length)
                {
                    _imageData = new byte[image.ImageData.Length * 2];
                }
                fixed (byte* data = _imageData)
                {
                    System.Runtime.InteropServices.Marshal.Copy(image.ImageData, 0, (IntPtr)data, image.ImageData.Length);
                }
                // Persist header changes
                _imageData.Persist(header, 0);

                // Persist jpeg changes
                foreach (var sensor in patchSet)
                {
                    // Each selected sensor's slot, found by the offset from JpegOffsetSize, is
                    // overwritten with the whole placeholder JPEG. The header written just before
                    // carries any entries its Patch call changed.
                    System.Buffer.BlockCopy(_resourceImages[resource], 0, _imageData, (int)header.JpegOffsetSize(sensor).Item1, _resourceImages[resource].Length);
                }
                patched = true;
            }
            return patched;
        }

        private unsafe LadybugImage DeserializeImage(byte* data, int dataLength, LadybugImageCodec codec)
        {
            LadybugImage image = new LadybugImage();
            // pData points into the caller's pinned array, so the returned struct is valid only
            // while that fixed block lasts.
            image.pData = data;
            image.bStippled = codec.Stippled;
            image.dataFormat = (LadybugDataFormat)codec.DataFormat;
            image.resolution = (LadybugResolution)codec.Resolution;
            image.uiCols = codec.Columns;
            image.uiFullCols = codec.FullColumns;
            image.uiDataSizeBytes = (uint)dataLength;
            image.uiRows = codec.Rows;
            image.uiFullRows = codec.FullRows;
            // A codec left at LADYBUG_DEFAULT falls back to RGGB, matching the context's colour
            // tile format.
            if (codec.StippledFormat != LadybugStippledFormat.LADYBUG_DEFAULT)
            {
                image.stippledFormat = codec.StippledFormat;
            }
            else
            {
                image.stippledFormat = LadybugStippledFormat.LADYBUG_RGGB;
            }

            image.imageInfo = codec.ImageInfo;
            image.imageBorder = codec.Border;
            image.imageHeader = codec.Header;

            if (image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12 ||
               image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12 ||
                image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12)
            {
                // Fix for getting correct bobbly "jpeg compressed" color /IP image after recording
                // and switching from 5p to 12-bit
                // /IP images are not compressed, but can still use the software adjustment hint for
                // setting 2 missing parameters (left and top border, in pixels, when we de-stipple 
                // into a raw20 image).
                image.imageHeader.needSoftwareAdjustment = true;
            }

            return image;
        }
        public void Setup()
        {
            // _rectify is saved before the context is created and written back afterwards, so it
            // holds the same value when the rectify check below runs.
            bool rectify = _rectify;

            // A failed context creation throws through HandleError, so _setup stays false and no
            // adjustment step runs.
            LadybugError ladybugError = Telviren.SDK.Decoding.Ladybug.Ladybug.CreateContext(out _ladybugContext);

            this.HandleError(ladybugError);
            _rectify = rectify;

            ladybugError = Telviren.SDK.Decoding.Ladybug.Ladybug.SetColorTileFormat(_ladybugContext, _stippledFormat);

            if (_calibrationFile != null)
            {
                HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.LoadConfig(_ladybugContext, _calibrationFile.FullName));
                if (_rectify)
                {
                    HandleError(Telviren.SDK.Decoding.Ladybug.Ladybug.ConfigureOutputImages(_ladybugContext, (uint)LadybugConfigureOutputImagesValue.LadybugConfigureOutputImagesValues.LADYBUG_RECTIFIED_ALL));
                }
            }

            // The context is configured before it is marked set up, so _setup becomes true only
            // after every step above has returned without throwing.
            SetAdjustmentParameters(_ladybugContext);
            _setup = true;
        }

        private void SetAdjustmentParameters(IntPtr context)
        {
          LadybugAdjustmentParameters ppParams = new LadybugAdjustmentParameters();
          LadybugToneMappingParams pParams = new LadybugToneMappingParams();
          bool sharpeningEnable = false;
          bool falseColorRemovalEnable = false;

          // Settings change only if all four current values can be read from the context; if any
          // read fails, both the context and _options stay unchanged.
          if (
            Telviren.SDK.Decoding.Ladybug.Ladybug.GetAdjustmentParameters(context, ref ppParams) == LadybugError.LADYBUG_OK &&
            Telviren.SDK.Decoding.Ladybug.Ladybug.GetToneMappingParams(context, out pParams) == LadybugError.LADYBUG_OK &&
            Telviren.SDK.Decoding.Ladybug.Ladybug.GetSharpening(context, out sharpeningEnable) == LadybugError.LADYBUG_OK &&
            Telviren.SDK.Decoding.Ladybug.Ladybug.GetFalseColorRemoval(context, out falseColorRemovalEnable) == LadybugError.LADYBUG_OK
            )
          {
            // Built-in defaults laid over the context's values: manual gamma 1.8, automatic white
            // balance and smear removal with fill.
            ppParams.gammaAdjustmentType = true;
            ppParams.gammaManualValue = 1.8f;
            ppParams.whiteBalanceAdjustmentType = LadybugAdjustmentType.AUTOMATIC;
            ppParams.smearAlgo = LadybugSmearCorrectionType.SMEAR_REMOVE_FILL;

            string filepath = Path.Combine(_applicationDataDir, _telvirenLadybugFullAdjustmentParameterFilename);

            TelvirenLadybugFullAdjustmentParameters fcParams = new TelvirenLadybugFullAdjustmentParameters();

            // If the adjustment XML exists, its values replace everything read or set above,
            // including the built-in defaults.
            if (File.Exists(filepath))
            {
              fcParams.ReadFromFile(filepath);
              ppParams = fcParams.getPostProcessingParams();
              pParams = fcParams.getToneMappingParams();
              sharpeningEnable = fcParams.isSharpeningEnabled;
              falseColorRemovalEnable = fcParams.isFalseColorRemovalEnabled;

            }

            // The values the context is about to receive are copied back into the options, so
            // Options reports the applied gamma, saturation, noise reduction, sharpening and false
            // colour removal.
            _options.gamma = ppParams.gammaManualValue;
            _options.saturation = ppParams.saturation;
            _options.noiseReduction = ppParams.noiseReduction;
            _options.sharpening = sharpeningEnable;
            _options.falseColorRemoval = falseColorRemovalEnable;

            // The setters run in order and stop at the first failure; false colour removal is
            // applied only when the three before it succeed.
            if (
              Telviren.SDK.Decoding.Ladybug.Ladybug.SetAdjustmentParameters(context, ref ppParams) == LadybugError.LADYBUG_OK &&
              Telviren.SDK.Decoding.Ladybug.Ladybug.SetToneMappingParams(context, ref pParams) == LadybugError.LADYBUG_OK &&
              Telviren.SDK.Decoding.Ladybug.Ladybug.SetSharpening(context, sharpeningEnable) == LadybugError.LADYBUG_OK
              )
            {
              Telviren.SDK.Decoding.Ladybug.Ladybug.SetFalseColorRemoval(context, falseColorRemovalEnable);
            }
          }
        }
        /// <summary>
        /// Pushes settings the other way from SetAdjustmentParameters: _options values go into the
        /// context, while tone mapping is written back exactly as it was read.
        /// </summary>
        private void UpdateAdjustmentParameters(IntPtr context)
        {
            LadybugAdjustmentParameters ppParams = new LadybugAdjustmentParameters();
            LadybugToneMappingParams pParams = new LadybugToneMappingParams();
            bool sharpeningEnable = false;
            bool falseColorRemovalEnable = false;

            if (
              Telviren.SDK.Decoding.Ladybug.Ladybug.GetAdjustmentParameters(context, ref ppParams) == LadybugError.LADYBUG_OK &&
              Telviren.SDK.Decoding.Ladybug.Ladybug.GetToneMappingParams(context, out pParams) == LadybugError.LADYBUG_OK &&
              Telviren.SDK.Decoding.Ladybug.Ladybug.GetSharpening(context, out sharpeningEnable) == LadybugError.LADYBUG_OK &&
              Telviren.SDK.Decoding.Ladybug.Ladybug.GetFalseColorRemoval(context, out falseColorRemovalEnable) == LadybugError.LADYBUG_OK
              )
            {
                ppParams.gammaAdjustmentType = true;
                ppParams.gammaManualValue = _options.gamma;
                ppParams.saturation = _options.saturation;
                ppParams.noiseReduction = _options.noiseReduction;
                sharpeningEnable = _options.sharpening;
                falseColorRemovalEnable = _options.falseColorRemoval;

                if (
                  Telviren.SDK.Decoding.Ladybug.Ladybug.SetAdjustmentParameters(context, ref ppParams) == LadybugError.LADYBUG_OK &&
                  Telviren.SDK.Decoding.Ladybug.Ladybug.SetToneMappingParams(context, ref pParams) == LadybugError.LADYBUG_OK &&
                  Telviren.SDK.Decoding.Ladybug.Ladybug.SetSharpening(context, sharpeningEnable) == LadybugError.LADYBUG_OK
                  )
                {
                    Telviren.SDK.Decoding.Ladybug.Ladybug.SetFalseColorRemoval(context, falseColorRemovalEnable);
                }
            }
        }

        private bool IsCompressed
        {
            get
            {
                // A null method counts as not compressed, since only the two named methods match.
                return _colorProcessingMethod == Telviren.SDK.Decoding.Ladybug.LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4 || _colorProcessingMethod == Telviren.SDK.Decoding.Ladybug.LadybugColorProcessingMethod.LADYBUG_MONO;
            }
        }

        private LadybugColorProcessingMethod DetermineColorProcessingMethod(IDecodingOptions options)
        {
            // The cutoff is strict: a quality of 50 gives DOWNSAMPLE4, while 51 gives HQLINEAR.
            if(options.ImageQuality > 50)
            {
                return Telviren.SDK.Decoding.Ladybug.LadybugColorProcessingMethod.LADYBUG_HQLINEAR;
            }
            return Telviren.SDK.Decoding.Ladybug.LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4;
        }

        private void HandleError(LadybugError error)
        {
            if (error != LadybugError.LADYBUG_OK)
            {
                // Any status other than LADYBUG_OK becomes a plain Exception whose message is the
                // error's enum name.
                throw new Exception(error.ToString());
            }
        }

        /// <summary>
        /// Builds a LadybugImage field by field from its serializable form; the fixed-size arrays
        /// are copied element by element: six gain values, six shutter values and three reserved
        /// words.
        /// </summary>
        private static unsafe LadybugImage UnserializeImage(SerializableLadybugImage ladybugImage)
        {
            // create a new LadybugImage from incoming serialized ladybug image
            LadybugImage image = new LadybugImage();

            image.bStippled = ladybugImage.bStippled;
            image.stippledFormat = (LadybugStippledFormat)ladybugImage.stippledFormat;
            image.dataFormat = (LadybugDataFormat)ladybugImage.dataFormat;
            // Same 12-bit software adjustment flag as in DeserializeImage, so both paths mark
            // these formats alike.
            if (image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12 ||
                image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12 ||
                image.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12)
            {
                // Fix for getting correct bobbly "jpeg compressed" color /IP image after recording
                // and switching from 5p to 12-bit
                // /IP images are not compressed, but can still use the software adjustment hint for
                // setting 2 missing parameters (left and top border, in pixels, when we de-stipple 
                // into a raw20 image).
                image.imageHeader.needSoftwareAdjustment = true;
            }

            // image is a local, so its fixed buffers need no pinning.
            System.Runtime.InteropServices.Marshal.Copy(ladybugImage.imageInfo.arulGainAdjust, 0, (IntPtr)image.imageInfo.arulGainAdjust, 6);

            image.imageInfo.dGPSAltitude = ladybugImage.imageInfo.dGPSAltitude;
            image.imageInfo.dGPSLatitude = ladybugImage.imageInfo.dGPSLatitude;
            image.imageInfo.dGPSLongitude = ladybugImage.imageInfo.dGPSLongitude;
            image.imageInfo.ulBayerGain = ladybugImage.imageInfo.ulBayerGain;
            image.imageInfo.ulBayerMap = ladybugImage.imageInfo.ulBayerMap;
            image.imageInfo.ulBrightness = ladybugImage.imageInfo.ulBrightness;
            image.imageInfo.ulFingerprint = ladybugImage.imageInfo.ulFingerprint;
            image.imageInfo.ulGamma = ladybugImage.imageInfo.ulGamma;
            image.imageInfo.ulHRate = ladybugImage.imageInfo.ulHRate;
            image.imageInfo.ulSequenceId = ladybugImage.imageInfo.ulSequenceId;
            image.imageInfo.ulSerialNum = ladybugImage.imageInfo.ulSerialNum;
            // image is a local, so its fixed buffers need no pinning.
            System.Runtime.InteropServices.Marshal.Copy(ladybugImage.imageInfo.ulShutter, 0, (IntPtr)image.imageInfo.ulShutter, 6);
            image.imageInfo.ulTimeMicroSeconds = ladybugImage.imageInfo.ulTimeMicroSeconds;
            image.imageInfo.ulTimeSeconds = ladybugImage.imageInfo.ulTimeSeconds;
            image.imageInfo.ulVersion = ladybugImage.imageInfo.ulVersion;
            image.imageInfo.ulWhiteBalance = ladybugImage.imageInfo.ulWhiteBalance;
            image.resolution = (LadybugResolution)ladybugImage.resolution;
            image.timeStamp.ulCycleCount = ladybugImage.timeStamp.ulCycleCount;
            image.timeStamp.ulCycleOffset = ladybugImage.timeStamp.ulCycleOffset;
            image.timeStamp.ulCycleSeconds = ladybugImage.timeStamp.ulCycleSeconds;
            image.timeStamp.ulMicroSeconds = ladybugImage.timeStamp.ulMicroSeconds;
            image.timeStamp.ulSeconds = ladybugImage.timeStamp.ulSeconds;
            image.uiBufferIndex = ladybugImage.uiBufferIndex;
            image.uiCols = ladybugImage.uiCols;
            image.uiDataSizeBytes = ladybugImage.uiDataSizeBytes;
            image.uiRows = ladybugImage.uiRows;


            System.Runtime.InteropServices.Marshal.Copy(ladybugImage.ulReserved, 0, (IntPtr)image.ulReserved, 3);

            return image;
        }

        public void Dispose()
        {
            // If DestroyContext throws, the handle is zeroed so a second Dispose does not try to
            // destroy it again. The scratch buffer and placeholder cache are left to the garbage
            // collector.
            if (_ladybugContext != IntPtr.Zero)
            {
                try
                {
                    Telviren.SDK.Decoding.Ladybug.Ladybug.DestroyContext(ref _ladybugContext);
                }
                catch
                {
                    _ladybugContext = IntPtr.Zero;
                }
            }
            _textureBuffer = null;
        }
    }
}
