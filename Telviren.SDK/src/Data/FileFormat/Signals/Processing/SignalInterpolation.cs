/*
 * Chooses, per signal group, which interpolater fills the dataset: position, inclinometer,
 * elevation and satellite. The choice lives in four public static fields that start as SMOOTH.
 * Parse changes one field from a configuration line, ResetStaticContext restores all four, and
 * Process reads them for every signal. Because the fields are static, a setting parsed once
 * applies to every later Process call until it is reset.
 */
using System;
using Telviren.SDK.Data.FileFormat.GPSInterpolation;
using Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews;
using Telviren.SDK.Interfaces.Signals;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing
{
    /// <summary>
    /// Does the interpolation of select GPS data of the signal. If
    /// interpolation type is off nan value in the signal will still remain.
    /// </summary>
    public class SignalInterpolation : IVisitorSignalProcessing
    {
        /// <summary>
        /// Shared by all instances and threads; changed only through direct assignment, Parse or
        /// ResetStaticContext.
        /// </summary>
        public static InterpolationType S_INTERPOLATION_TYPE_ELEVATION = InterpolationType.SMOOTH;
        public static InterpolationType S_INTERPOLATION_TYPE_INCLINO = InterpolationType.SMOOTH;
        public static InterpolationType S_INTERPOLATION_TYPE_POSITION = InterpolationType.SMOOTH;
        public static InterpolationType S_INTERPOLATION_TYPE_SATTELITE = InterpolationType.SMOOTH;

        /// <summary>
        /// Expects exactly three items: a keyword, a group name and an interpolation type. For
        /// example, "dataset-signal-interpolation", "position", "linear" sets
        /// S_INTERPOLATION_TYPE_POSITION to LINEAR.
        /// </summary>
        public static void Parse(IFrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            // Any other keyword or item count leaves every setting unchanged. The keyword
            // comparison ignores case.
            if (!items[0].ToLower().Equals("dataset-signal-interpolation") || items.Length != 3)
                return;

            try
            {
                // Both Enum.Parse calls ignore case, so "Elevation" and "ELEVATION" match. An
                // unknown name throws, is printed to the console by the catch below, and leaves
                // the settings as they were.
                var signalType =
                    (InterpolationSignalsType) Enum.Parse(typeof(InterpolationSignalsType), items[1], true);
                var interpolationType =
                    (InterpolationType) Enum.Parse(typeof(InterpolationType), items[2], true);

                switch (signalType)
                {
                    case InterpolationSignalsType.POSITION:
                        S_INTERPOLATION_TYPE_POSITION = interpolationType;
                        break;
                    case InterpolationSignalsType.ELEVATION:
                        S_INTERPOLATION_TYPE_ELEVATION = interpolationType;
                        break;
                    case InterpolationSignalsType.INCLINO:
                        S_INTERPOLATION_TYPE_INCLINO = interpolationType;
                        break;
                    case InterpolationSignalsType.SATTELITE:
                        S_INTERPOLATION_TYPE_SATTELITE = interpolationType;
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Restores the defaults. Because the values persist between runs in the same process,
        /// callers reset them before parsing a new configuration.
        /// </summary>
        public static void ResetStaticContext()
        {
            S_INTERPOLATION_TYPE_POSITION = InterpolationType.SMOOTH;
            S_INTERPOLATION_TYPE_INCLINO = InterpolationType.SMOOTH;
            S_INTERPOLATION_TYPE_SATTELITE = InterpolationType.SMOOTH;
            S_INTERPOLATION_TYPE_ELEVATION = InterpolationType.SMOOTH;
        }

        /// <summary>
        /// Runs the four groups in a fixed order over the same dataset, each through its own view.
        /// LINEAR picks the linear interpolater and SMOOTH picks Catmull-Rom. Any other value
        /// leaves that group untouched.
        /// </summary>
        public void Process(ITelvirenRawSignal signal)
        {
            if (S_INTERPOLATION_TYPE_POSITION == InterpolationType.LINEAR)
            {
                // The position view also receives the configuration's InvalidLatLon value.
                LinearInterpolater.Interpolate(new PositionView(signal.Dataset, signal.FrameBuilderConfiguration.InvalidLatLon));
            }
            else if (S_INTERPOLATION_TYPE_POSITION == InterpolationType.SMOOTH)
            {
                FramesDataSetCatmullRomInterpolater.Interpolate(new PositionView(signal.Dataset, signal.FrameBuilderConfiguration.InvalidLatLon));
            }

            if (S_INTERPOLATION_TYPE_INCLINO == InterpolationType.LINEAR)
            {
                LinearInterpolater.Interpolate(new InclinoView(signal.Dataset));
            }
            else if (S_INTERPOLATION_TYPE_INCLINO == InterpolationType.SMOOTH)
            {
                FramesDataSetCatmullRomInterpolater.Interpolate(new InclinoView(signal.Dataset));
            }

            if (S_INTERPOLATION_TYPE_ELEVATION == InterpolationType.LINEAR)
            {
                LinearInterpolater.Interpolate(new ElevationView(signal.Dataset));
            }
            else if (S_INTERPOLATION_TYPE_ELEVATION == InterpolationType.SMOOTH)
            {
                FramesDataSetCatmullRomInterpolater.Interpolate(new ElevationView(signal.Dataset));
            }

            if (S_INTERPOLATION_TYPE_SATTELITE == InterpolationType.LINEAR)
            {
                LinearInterpolater.Interpolate(new SatelliteView(signal.Dataset));
            }
            else if (S_INTERPOLATION_TYPE_SATTELITE == InterpolationType.SMOOTH)
            {
                FramesDataSetCatmullRomInterpolater.Interpolate(new SatelliteView(signal.Dataset));
            }
        }
    }
}
