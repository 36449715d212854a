namespace Telviren.SDK.Decoding.Ladybug
{
    /// <summary>
    /// Status that every call of the Ladybug library returns; only LADYBUG_OK means success, and
    /// Ladybug.ErrorToString gives the library's text for any value.
    /// </summary>
    public enum LadybugError
    {
        LADYBUG_OK = 0,

        /// <summary>
        /// The name that older callers (Telviren.Import.Ladybug) use for LADYBUG_OK; the same value.
        /// </summary>
        LADYBUG_PGR_OK = LADYBUG_OK,

        LADYBUG_FAILED = 1,
        LADYBUG_INVALID_ARGUMENT = 2,
        LADYBUG_INVALID_CONTEXT = 3,
        LADYBUG_NOT_IMPLEMENTED = 4,
        LADYBUG_COULD_NOT_OPEN_FILE = 5,
        LADYBUG_INVALID_STREAM_FILE = 6,
        LADYBUG_STREAM_NOT_OPEN = 7,
    }
}
