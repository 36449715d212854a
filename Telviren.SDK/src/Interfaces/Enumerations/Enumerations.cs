/*
 * Shared enumerations for sensor data, geometry, lens and orientation actions, offsets, structures
 * and units, each with explicit values.
 */
namespace Telviren.SDK.Interfaces.Enumerations
{
    /// <summary>
    /// Apart from 0, the order matches ISensor's value collections: string, int, double, float,
    /// long, uint, ulong.
    /// </summary>
    public enum DataTypes
    {
        UNKNOWN_DATATYPE = 0,
        STRING = 1,
        INTEGER = 2,
        DOUBLE = 3,
        FLOAT = 4,
        LONG = 5,
        UNSIGNED_INTEGER = 6,
        UNSIGNED_LONG = 7
    }

    public enum GeometryType
    {
        POINT = 0,
        LINE = 1,
        MULTILINE = 2,
        POLYGON = 3
    }

    /// <summary>
    /// UNDEFINED sits at 9 between real actions, so a range check like value &lt; UNDEFINED does
    /// not catch FOCUS through ZOOM.
    /// </summary>
    public enum LensActions
    {
        FOCUS_FAR = 0,
        FOCUS_NEAR = 1,
        ZOOM_WIDE = 2,
        ZOOM_TELE = 3,
        IRIS_OPEN = 4,
        IRIS_CLOSE = 5,
        FOCUS_SENSITIVITY = 6,
        ZOOM_SENSITIVITY = 7,
        IRIS_SENSITIVITY = 8,
        UNDEFINED = 9,
        FOCUS = 10,
        FOCUS_AUTO = 11,
        FOCUS_STEP = 12,
        ZOOM = 13
    }

    public enum OffsetTypes
    {
        RELATIVE = 0,
        ABSOLUTE = 1,
        UNKNOWN = 2
    }

    /// <summary>
    /// Likewise UNDEFINED at 7 is followed by valid actions through 12.
    /// </summary>
    public enum OrientationActions
    {
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3,
        ROLL = 4,
        PITCH = 5,
        YAW = 6,
        UNDEFINED = 7,
        SENSITIVITY_X = 8,
        SENSITIVITY_Y = 9,
        INVERTED_X = 10,
        INVERTED_Y = 11,
        FLIP_Y = 12
    }

    public enum StructureTypes
    {
        UNKOWN_STRUCTURE = 0,
        SCALAR = 1,
        VECTOR = 2,
        MATRIX = 3,
        COMPLEX = 4
    }

    /// <summary>
    /// Values have gaps (5 to 22, 34 to 39, 42 to 50), so iterate with Enum.GetValues rather than
    /// by counting; both 0 and 1 mean unknown.
    /// </summary>
    public enum Units
    {
        UNKNOWN_UNITTYPE = 0,
        Unknown = 1,
        Degree = 2,
        Radian = 3,
        Celcius = 4,
        Normalized = 5,
        Degree_sec = 22,
        Radian_sec = 23,
        g = 24,
        G = 25,
        Percentage = 26,
        V = 27,
        W = 28,
        A = 29,
        b = 30,
        Quaternion = 31,
        mm = 32,
        m = 33,
        km = 34,
        m_sec = 39,
        kmph = 40,
        bpm = 41,
        px = 42,
        uSec = 50,
        kg = 51,
        mBar = 52,
        rpm = 53,
        MHz = 54,
        GB = 55
    }
}
