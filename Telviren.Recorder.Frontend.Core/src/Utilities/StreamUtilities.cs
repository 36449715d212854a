/*
 * Extension predicates that classify source ids, grabber types and pipeline components from their
 * strings. Some tests are case-insensitive substring matches, done by upper-casing invariantly and
 * then calling Contains. Others are exact, case-sensitive comparisons. The string tests return
 * false for null or empty input, while the interface tests read their property directly.
 */
using Telviren.SDK.Recorder.Interfaces;

namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public static class StreamUtilities
    {
        /// <summary>
        /// This matches case-insensitively anywhere in the id, so "cam-gps-1" is true.
        /// </summary>
        public static bool IsGpsSourceId(this string sourceId)
        {
            return !string.IsNullOrEmpty(sourceId) &&
                   (sourceId.ToUpperInvariant().Contains("NMEA") ||
                    sourceId.ToUpperInvariant().Contains("GPS") ||
                    sourceId.ToUpperInvariant().Contains("IMU"));
        }

        /// <summary>
        /// Unlike IsGpsSourceId, "GPS" is not checked here, so a type of "GPS" returns false.
        /// </summary>
        public static bool IsGpsGrabberType(this string grabberType)
        {
            return !string.IsNullOrEmpty(grabberType) &&
                   (grabberType.ToUpperInvariant().Contains("NMEA") ||
                    grabberType.ToUpperInvariant().Contains("IMU"));
        }

        public static bool IsGpsSource(this ICatalogEntryGrabber grabber)
        {
            // This is an exact match on "NMEA" only, so an "IMU" grabber returns false.
            return grabber.GrabberType == "NMEA";
        }

        /// <summary>
        /// The four names are compared exactly and case-sensitively. "FFmpeg" is a case-sensitive
        /// substring test, so "ffmpeg" is false and "FFmpegCapture" is true.
        /// </summary>
        public static bool IsNmeaGrabber(this string grabberType)
        {
            return !string.IsNullOrEmpty(grabberType) &&
                   (grabberType.Equals("NMEA") ||
                    grabberType.Equals("IMU") ||
                    grabberType.Equals("Arduino") ||
                    grabberType.Equals("Ublox") ||
                    grabberType.Contains("FFmpeg"));
        }

        /// <summary>
        /// This is an exact, case-sensitive match; "serial-sensor" is false.
        /// </summary>
        public static bool IsSensorGrabber(this string grabberType)
        {
            return !string.IsNullOrEmpty(grabberType) &&
                   grabberType.Equals("Serial-Sensor");
        }

        public static bool IsAudioGrabber(this string grabberType)
        {
            return !string.IsNullOrEmpty(grabberType) &&
                   grabberType.Equals("Audio");
        }

        public static bool IsDelayComponent(this IPipelineComponentInstance componentInstance)
        {
            return componentInstance.ComponentPluginName == "Delay";
        }

        public static bool IsTransformsComponent(this IPipelineComponentInstance componentInstance)
        {
            // This is a prefix match, so both "Transform" and "TransformsScale" count.
            return componentInstance.ComponentPluginName.StartsWith("Transform");
        }

        public static bool IsPTZGrabber(this string grabberType)
        {
            return !string.IsNullOrEmpty(grabberType) &&
                   grabberType.Equals("PTZ");
        }
    }
}
