/*
 * Picks how headings in a signal's dataset are recomputed, following the configured smoothing
 * setting, and logs the choice. Process dispatches on that setting: AUTO measures the share of
 * frames with a non-zero heading and then takes one of the two fixed paths, while INTERPOLATE and
 * POSITION force one path. Any other value only writes the log line. Parse fills the same
 * configuration fields from a tokenized command line.
 */
namespace Telviren.SDK.Data.FileFormat.Signals.Processing {
    using System;
    using System.Linq;
    using Telviren.SDK.Data.FileFormat.GPSInterpolation;
    using Telviren.SDK.Data.FileFormat.GPSInterpolation.FramesDatasetViews;
    using Telviren.SDK.Data.FileFormat.Signals;
    using Telviren.SDK.Interfaces;
    using Telviren.SDK.Interfaces.Signals;

    public class HeadingSmoother : IVisitorSignalProcessing {
        /// <summary>
        /// A fraction, not a percent; the logged value is multiplied by 100 only for display.
        /// </summary>
        double PERCENT_HEADING_NEEDED = 0.05;

        public void Process(ITelvirenRawSignal signal) {
            signal.LogWriter.WriteLine("[HeadingSmoother]");
            switch (signal.FrameBuilderConfiguration.Smoothing) {
                case SmoothingAlgorithm.AUTO:
                    Auto(signal);
                    break;
                case SmoothingAlgorithm.INTERPOLATE:
                    Interpolate(signal);
                    break;
                case SmoothingAlgorithm.POSITION:
                    Position(signal);
                    break;
            }
        }

        private void Auto(ITelvirenRawSignal signal) {
            // Counts frames in Dataset but divides by signal.Frames, so the two lists are assumed
            // to line up.
            var c = signal.Dataset.Frames.Where(x => x.Heading != 0).Count();
            // For example, 12 of 200 frames gives 0.06, so interpolation runs. With no frames, 0/0
            // is NaN and picks Position, while a non-zero count gives infinity and picks
            // Interpolate.
            var p = c / (double)signal.Frames.Count;

            signal.LogWriter.WriteLine("percentage of frames with heading: " + (p * 100));

            // Interpolation is chosen only when more than 5% of frames have a non-zero heading.
            if (p > PERCENT_HEADING_NEEDED)
                Interpolate(signal);
            else
                Position(signal);
        }

        private void Interpolate(ITelvirenRawSignal signal) {
            signal.LogWriter.WriteLine("Base heading on Smooth interpolation");
            FramesDataSetCatmullRomInterpolater.Interpolate(new HeadingView(signal.Dataset));
        }

        private void Position(ITelvirenRawSignal signal) {
            signal.LogWriter.WriteLine("Base heading on the heading between Lat/Lon");
            // The flag passed here is the one Parse sets from the optional third token.
            HeadingCalculator.Calculate(signal.Dataset, signal.FrameBuilderConfiguration.BaseHeadingOnPositionOnly);
        }

        public static void Parse(IFrameBuilderConfiguration frameBuilderConfiguration, string[] items)
        {
            // Expects "headingsmoother <algorithm> [headingfromposition]", with case ignored.
            if (items[0].ToLower().Equals("headingsmoother") && items.Count() >= 2)
            {
                try
                {
                    // Case is ignored. An unknown name throws and is swallowed below, so the
                    // earlier Smoothing value stays in place.
                    var smoothtype = (SmoothingAlgorithm)(Enum.Parse(typeof(SmoothingAlgorithm), items[1], true));
                    frameBuilderConfiguration.Smoothing = smoothtype;

                    if (items.Count() >= 3)
                    {
                        if (items[2].ToLower().Equals("headingfromposition"))
                        {
                            // This only ever sets the flag; any other third token leaves its
                            // earlier value.
                            frameBuilderConfiguration.BaseHeadingOnPositionOnly = true;
                        }
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
