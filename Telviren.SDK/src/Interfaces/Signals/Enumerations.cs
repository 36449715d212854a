/*
 * Enumerations configuring how raw signals are classified, timed, muxed into frames, interpolated
 * and smoothed; values start at 0.
 */
namespace Telviren.SDK.Interfaces.Signals
{
    public enum BuildingType
    {
        UNKNOWN = 0,
        GENERIC = 1,
        GRABBERTIME = 2,
        TRIGGERED_GRABBERTIME = 3,
        INCREASING_HZ = 4,
        TRIGGERED_HARDWARE_CLOCK = 5,
        DEVICE_SEQUENCE = 6,
        NO_MULTIPLEX = 7,
        MULIPLEX_FROM_FILE = 8,
        SYNCHRONIZED_MEDIA = 9
    }

    /// <summary>
    /// Zero AUTO is the default for both FrameTime and SmoothingAlgorithm.
    /// </summary>
    public enum FrameTime
    {
        AUTO = 0,
        GRABBERSTAMP = 1
    }

    public enum FrameType
    {
        TRIGGER = 0,
        NMEA = 1,
        GRABBERSTAMP = 2,
        PTS = 3,
        SHIFTED_GRABBERSTAMP = 4,
        HARDWARE_CLOCK = 5,
        SEQUENCE = 6,
        IGNORED = 7
    }

    /// <summary>
    /// Reference surface for heights; default is GEOID.
    /// </summary>
    public enum HeightType
    {
        GEOID = 0,
        ELLIPSOID = 1
    }

    public enum InterpolationSignalsType
    {
        POSITION = 0,
        INCLINO = 1,
        ELEVATION = 2,
        SATTELITE = 3
    }

    /// <summary>
    /// NONE is 2, so default(InterpolationType) is LINEAR.
    /// </summary>
    public enum InterpolationType
    {
        LINEAR = 0,
        SMOOTH = 1,
        NONE = 2
    }

    public enum RollPitchYawType
    {
        DEFAULT = 0,
        QUATERNION_SENSOR = 1
    }

    /// <summary>
    /// UNKNOWN is 3 here, not 0, so a default SignalType means AUDIO.
    /// </summary>
    public enum SignalType
    {
        AUDIO = 0,
        VIDEO = 1,
        GPS = 2,
        UNKNOWN = 3
    }

    public enum SmoothingAlgorithm
    {
        AUTO = 0,
        INTERPOLATE = 1,
        POSITION = 2
    }
}
