/*
 * Reads the configuration lines that start with "nmea-transform" and applies each one to the
 * signal's dataset. A command is acted on only when it has exactly two tokens after blank tokens
 * are dropped and the second token is "$HRS10". In that case, every frame whose NMEA text starts
 * with "$HRS10" and whose time HRS10.TryGet can read has that text replaced by an HRS12 sentence
 * built from the time.
 */
using System.Linq;
using System.Collections.Generic;
using Telviren.SDK.Interfaces.Signals;
using Telviren.SDK.GIS.GPS.Sentences;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DataSet
{
    public class DataSetTransformNMEA : IVisitorSignalProcessing
    {
        public void Process(ITelvirenRawSignal signal)
        {
            if(signal.FrameBuilderConfiguration.ConfigurationContents != null)
            {
                var nmea_trans_commands = signal.FrameBuilderConfiguration.ConfigurationContents.Where(x=> x.StartsWith("nmea-transform"));
                foreach(var command in nmea_trans_commands)
                {
                    transform(command, signal);
                }
            }
        }
        private void transform(string trans, ITelvirenRawSignal signal)
        {
            var cmd_sections_array = trans.Split(' ');
            //remove empties
            var cmd_sections = cmd_sections_array.Where(x => !string.IsNullOrEmpty(x)).ToList();

            int size = cmd_sections.Count;

            // Commands with more or fewer than two tokens, such as "nmea-transform" alone, are
            // ignored.
            if (size != 2)
                return;

            transform_2(cmd_sections, signal);
        }
        private void transform_2(List<string> sections, ITelvirenRawSignal signal)
        {
            // Any other second token is ignored.
            if(sections[1] == "$HRS10")
            {
                transform_hrs10(signal);
            }
        }

        private void transform_hrs10(ITelvirenRawSignal signal)
        {
            foreach(var frame in signal.Dataset.Frames.Where(x => !string.IsNullOrEmpty(x.NMEA)))
            {
                if(frame.NMEA.StartsWith("$HRS10"))
                {
                    System.TimeSpan t = new System.TimeSpan();
                    // Frames whose sentence cannot be read keep their original NMEA text.
                    bool has_t = Telviren.SDK.GIS.GPS.Sentences.HRS10.TryGet(frame.NMEA, out t);
                    if (has_t)
                    {
                        // Example: a time of 12:05:30.25 is formatted as "12.05.30.2500" before
                        // being passed to HRS12.Create.
                        frame.NMEA = Telviren.SDK.GIS.GPS.Sentences.HRS12.Create(t.ToString(@"hh\.mm\.ss\.ffff"));
                    }
                }
            }
        }
    }
}
