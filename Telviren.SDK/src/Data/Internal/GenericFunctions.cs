namespace Telviren.SDK.Data.Internal
{
    internal static class GenericFunctions
    {
        public static readonly string LADY_BUG = "ladyBug";
        public static readonly string CAM = "cam";
        public static readonly string TELVIREN_EXTENSION = ".hrs";

        /// <summary>
        /// Null gives false. "ladyBug" matches in any letter case, but "cam" is case-sensitive, so
        /// "Cam2" gives false.
        /// </summary>
        public static bool DeviceIsCamera(string dev)
        {
            return dev != null && (dev.ToLower().Contains(LADY_BUG.ToLower()) || dev.Contains(CAM));
        }
    }
}
