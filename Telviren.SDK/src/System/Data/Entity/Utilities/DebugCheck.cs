/*
 * Because of Conditional("DEBUG"), the compiler removes every call to these methods, arguments
 * included, from builds that do not define DEBUG. The struct overload takes nullable values.
 */
namespace System.Data.Entity.Utilities
{
    using System.Diagnostics;

    internal class DebugCheck
    {
        [Conditional("DEBUG")]
        public static void NotNull<T>(T value)
            where T : class
        {
        }

        [Conditional("DEBUG")]
        public static void NotNull<T>(T? value)
            where T : struct
        {
        }

        [Conditional("DEBUG")]
        public static void NotEmpty(string value)
        {
        }
    }
}
