using System;
using System.Runtime.InteropServices;

namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Calls into the native Ladybug camera library ("ladybug", mapped to libladybug.so in
    /// Telviren.SDK.dll.config). Every call returns a LadybugError; contexts and stream contexts
    /// are handles that Create* fills in and Destroy* releases and clears.
    /// </summary>
    public static unsafe class Ladybug
    {
        private const string Library = "ladybug";

        [DllImport(Library, EntryPoint = "ladybugErrorToString")]
        private static extern IntPtr ErrorToStringNative(LadybugError error);

        /// <summary>
        /// The library's text for an error; the text stays owned by the library.
        /// </summary>
        public static string ErrorToString(LadybugError error)
        {
            return Marshal.PtrToStringAnsi(ErrorToStringNative(error));
        }

        [DllImport(Library, EntryPoint = "ladybugCreateContext")]
        public static extern LadybugError CreateContext(out IntPtr context);

        [DllImport(Library, EntryPoint = "ladybugDestroyContext")]
        public static extern LadybugError DestroyContext(ref IntPtr context);

        [DllImport(Library, EntryPoint = "ladybugLoadConfig", CharSet = CharSet.Ansi)]
        public static extern LadybugError LoadConfig(IntPtr context, string configFile);

        [DllImport(Library, EntryPoint = "ladybugSetColorProcessingMethod")]
        public static extern LadybugError SetColorProcessingMethod(IntPtr context, LadybugColorProcessingMethod method);

        [DllImport(Library, EntryPoint = "ladybugSetColorTileFormat")]
        public static extern LadybugError SetColorTileFormat(IntPtr context, LadybugStippledFormat format);

        [DllImport(Library, EntryPoint = "ladybugSetFalloffCorrectionFlag")]
        public static extern LadybugError SetFalloffCorrectionFlag(IntPtr context, [MarshalAs(UnmanagedType.I1)] bool on);

        /// <summary>
        /// outputImages is a set of LadybugOutputImage bits.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugConfigureOutputImages")]
        public static extern LadybugError ConfigureOutputImages(IntPtr context, uint outputImages);

        [DllImport(Library, EntryPoint = "ladybugSetAlphaMasking")]
        public static extern LadybugError SetAlphaMasking(IntPtr context, [MarshalAs(UnmanagedType.I1)] bool on);

        [DllImport(Library, EntryPoint = "ladybugInitializeAlphaMasks")]
        public static extern LadybugError InitializeAlphaMasks(IntPtr context, uint cols, uint rows, [MarshalAs(UnmanagedType.I1)] bool forceGenerate);

        /// <summary>
        /// The mask is cols x rows bytes owned by the context.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugGetAlphaMask")]
        public static extern LadybugError GetAlphaMask(IntPtr context, uint camera, uint cols, uint rows, out byte* mask);

        [DllImport(Library, EntryPoint = "ladybugGet3dMap")]
        public static extern LadybugError Get3dMap(IntPtr context, uint camera, uint gridCols, uint gridRows, uint imageCols, uint imageRows,
            [MarshalAs(UnmanagedType.I1)] bool mapOriginalImage, out LadybugImage3d* map);

        [DllImport(Library, EntryPoint = "ladybugGetAdjustmentParameters")]
        public static extern LadybugError GetAdjustmentParameters(IntPtr context, ref LadybugAdjustmentParameters parameters);

        [DllImport(Library, EntryPoint = "ladybugSetAdjustmentParameters")]
        public static extern LadybugError SetAdjustmentParameters(IntPtr context, ref LadybugAdjustmentParameters parameters);

        [DllImport(Library, EntryPoint = "ladybugGetToneMappingParams")]
        public static extern LadybugError GetToneMappingParams(IntPtr context, out LadybugToneMappingParams parameters);

        [DllImport(Library, EntryPoint = "ladybugSetToneMappingParams")]
        public static extern LadybugError SetToneMappingParams(IntPtr context, ref LadybugToneMappingParams parameters);

        [DllImport(Library, EntryPoint = "ladybugGetSharpening")]
        public static extern LadybugError GetSharpening(IntPtr context, [MarshalAs(UnmanagedType.I1)] out bool on);

        [DllImport(Library, EntryPoint = "ladybugSetSharpening")]
        public static extern LadybugError SetSharpening(IntPtr context, [MarshalAs(UnmanagedType.I1)] bool on);

        [DllImport(Library, EntryPoint = "ladybugGetFalseColorRemoval")]
        public static extern LadybugError GetFalseColorRemoval(IntPtr context, [MarshalAs(UnmanagedType.I1)] out bool on);

        [DllImport(Library, EntryPoint = "ladybugSetFalseColorRemoval")]
        public static extern LadybugError SetFalseColorRemoval(IntPtr context, [MarshalAs(UnmanagedType.I1)] bool on);

        /// <summary>
        /// Converts the six sensor images into buffers (one per camera) or, with null, into the
        /// context's own buffers for UpdateTextures.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugConvertImage")]
        public static extern LadybugError ConvertImage(IntPtr context, ref LadybugImage image, byte** buffers, LadybugPixelFormat pixelFormat);

        [DllImport(Library, EntryPoint = "ladybugUpdateTextures")]
        public static extern LadybugError UpdateTextures(IntPtr context, uint numberOfCameras, byte** buffers, LadybugPixelFormat pixelFormat);

        [DllImport(Library, EntryPoint = "ladybugSetOffScreenImageSize")]
        public static extern LadybugError SetOffScreenImageSize(IntPtr context, LadybugOutputImage outputImage, uint cols, uint rows);

        [DllImport(Library, EntryPoint = "ladybugRenderOffScreenImage")]
        public static extern LadybugError RenderOffScreenImage(IntPtr context, LadybugOutputImage outputImage, LadybugPixelFormat pixelFormat, out LadybugProcessedImage processedImage);

        /// <summary>
        /// Fills data, a LadybugNMEA* record of the sentence type named ("GPGGA", "GPRMC", …),
        /// from the GPS data stored in the image.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugGetGPSNMEADataFromImage", CharSet = CharSet.Ansi)]
        public static extern LadybugError GetGPSNMEADataFromImage(ref LadybugImage image, string sentenceType, void* data);

        [DllImport(Library, EntryPoint = "ladybugCreateStreamContext")]
        public static extern LadybugError CreateStreamContext(out IntPtr streamContext);

        [DllImport(Library, EntryPoint = "ladybugDestroyStreamContext")]
        public static extern LadybugError DestroyStreamContext(ref IntPtr streamContext);

        [DllImport(Library, EntryPoint = "ladybugInitializeStreamForReading", CharSet = CharSet.Ansi)]
        public static extern LadybugError InitializeStreamForReading(IntPtr streamContext, string fileName, [MarshalAs(UnmanagedType.I1)] bool asyncRead);

        [DllImport(Library, EntryPoint = "ladybugStopStream")]
        public static extern LadybugError StopStream(IntPtr streamContext);

        [DllImport(Library, EntryPoint = "ladybugGetStreamNumOfImages")]
        public static extern LadybugError GetStreamNumOfImages(IntPtr streamContext, out uint numberOfImages);

        /// <summary>
        /// Writes the calibration stored in the stream to configFile.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugGetStreamConfigFile", CharSet = CharSet.Ansi)]
        public static extern LadybugError GetStreamConfigFile(IntPtr streamContext, string configFile);

        /// <summary>
        /// fileName may be null; otherwise names a stream other than the open one.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugGetStreamHeader", CharSet = CharSet.Ansi)]
        public static extern LadybugError GetStreamHeader(IntPtr streamContext, out LadybugStreamHeadInfo headInfo, string fileName);

        [DllImport(Library, EntryPoint = "ladybugGoToImage")]
        public static extern LadybugError GoToImage(IntPtr streamContext, uint imageIndex);

        /// <summary>
        /// Reads the image at the current position and moves on; image.pData points into the
        /// stream context's buffer until the next read.
        /// </summary>
        [DllImport(Library, EntryPoint = "ladybugReadImageFromStream")]
        public static extern LadybugError ReadImageFromStream(IntPtr streamContext, out LadybugImage image);
    }
}
