// Stand-in for AutoUpdater.NET: MovieMaker's update check. The update server (the URL in the
// code is a placeholder for an outside host) is not contacted: each check ends at once with no
// update available.
namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        /// <summary>True once a check has ended.</summary>
        public static bool CheckIsReady { get; private set; }

        /// <summary>True when the last check found a newer version.</summary>
        public static bool UpdateIsAvailable { get; private set; }

        /// <summary>Checks for an update described at the URL; forced by the user when the flag is set.</summary>
        public static void Start(string appCastUrl, bool forceCheck)
        {
            UpdateIsAvailable = false;
            CheckIsReady = true;
        }
    }
}
