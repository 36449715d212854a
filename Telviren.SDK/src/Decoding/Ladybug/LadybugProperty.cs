namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Camera properties that can be set through the library.
    /// </summary>
    public enum LadybugProperty
    {
        LADYBUG_BRIGHTNESS = 0,
        LADYBUG_AUTO_EXPOSURE = 1,
        LADYBUG_SHARPNESS = 2,
        LADYBUG_WHITE_BALANCE = 3,
        LADYBUG_GAMMA = 4,
        LADYBUG_SHUTTER = 5,
        LADYBUG_GAIN = 6,
    }
}
