// Stand-in for the Code Pack's ShellObject: the shell item of a media file, whose properties
// ffprobe (Debian's ffmpeg package) reads once, when the item is made.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject : IDisposable
    {
        private ShellObject(ShellProperties properties)
        {
            Properties = properties;
        }

        public ShellProperties Properties { get; private set; }

        /// <summary>
        /// The shell item of a file; a path that does not exist throws, as the shell does.
        /// </summary>
        public static ShellObject FromParsingName(string parsingName)
        {
            // File.Exists is false for a folder, so a folder path throws FileNotFoundException
            // here, and so does a null or empty name. The Code Pack returns a folder object for a
            // folder, throws ArgumentNullException for a null or empty name, and throws
            // ShellException when no shell item can be made.
            if (!File.Exists(parsingName))
                throw new FileNotFoundException("No shell item for " + parsingName, parsingName);

            var values = Probe(parsingName);
            string text;
            double? frameRate = null, seconds = null;
            DateTime? encoded = null;
            if (values.TryGetValue("avg_frame_rate", out text))
            {
                var parts = text.Split('/');
                double numerator, denominator;
                if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out numerator)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out denominator) && denominator > 0)
                    frameRate = numerator / denominator;
            }
            double duration;
            if (values.TryGetValue("duration", out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
                seconds = duration;
            DateTime creation;
            if (values.TryGetValue("TAG:creation_time", out text)
                && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out creation))
                encoded = DateTime.SpecifyKind(creation, DateTimeKind.Utc).ToLocalTime();

            // The shell keeps the frame rate in frames per 1000 seconds and the duration in 100 ns
            // units, and shows them as "25.00 frames/second" and "00:01:30" in the user's culture.
            var video = new PropertySystemVideo(new ShellProperty(
                frameRate.HasValue ? (uint)Math.Round(frameRate.Value * 1000) : null,
                frameRate.HasValue ? frameRate.Value.ToString("0.00", CultureInfo.CurrentCulture) + " frames/second" : ""));
            var media = new PropertySystemMedia(
                new ShellProperty(seconds.HasValue ? (ulong)(seconds.Value * TimeSpan.TicksPerSecond) : null,
                    seconds.HasValue ? TimeSpan.FromSeconds(Math.Floor(seconds.Value)).ToString(@"hh\:mm\:ss", CultureInfo.CurrentCulture) : ""),
                new ShellProperty(encoded, encoded.HasValue ? encoded.Value.ToString(CultureInfo.CurrentCulture) : ""));
            return new ShellObject(new ShellProperties(new ShellPropertySystem(video, media)));
        }

        private static Dictionary<string, string> Probe(string file)
        {
            var info = new ProcessStartInfo("ffprobe",
                "-v error -select_streams v:0 -show_entries stream=avg_frame_rate:format=duration:format_tags=creation_time -of default=nw=1 \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            var values = new Dictionary<string, string>();
            using (var process = Process.Start(info))
            {
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0 && !values.ContainsKey(line.Substring(0, equals)))
                        values.Add(line.Substring(0, equals), line.Substring(equals + 1).Trim());
                }
                process.WaitForExit();
            }
            return values;
        }

        /// <summary>
        /// This stub releases nothing here. The Code Pack's ShellObject frees its native shell item
        /// in Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
