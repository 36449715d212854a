/*
 * Generates MATLAB .m scripts as text into one directory, each plotting CSV files expected to be
 * there. RelativeTime and CrossCorrelation store the names of the scripts they write, and All
 * writes synchronize.m, which calls those names in turn. They must therefore run before All for it
 * to call their output; otherwise it calls the default names. Every script goes through Write,
 * which replaces any file of the same name.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Text;

namespace Telviren.SDK.Data.FileFormat.Signals.Processing.DeviceSequence.entities
{
    public class MatlabWriter
    {
        private DirectoryInfo _dir;
        /// <summary>
        /// Default script name that All calls until RelativeTime replaces it, as CrossCorrelation
        /// does for the field below.
        /// </summary>
        private string _relativeScript = "relativetime";
        private string _crossCorrScript = "mycrosscorr";
        public MatlabWriter(DirectoryInfo dir)
        {
            _dir = dir;
        }

        /// <summary>
        /// The called names absoltedeltatime and shiftedladybug are the scripts AbsoluteDeltaTime
        /// and ShiftedSignal write, and each figure; gives the next script's plot its own window.
        /// </summary>
        public void All()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("clear;");
            sb.AppendLine(_relativeScript + ";");
            sb.AppendLine("figure;");
            sb.AppendLine("absoltedeltatime;");
            sb.AppendLine("figure;");
            sb.AppendLine(_crossCorrScript + ";");
            sb.AppendLine("figure;");
            sb.AppendLine("shiftedladybug;");
            Write("synchronize.m", sb.ToString());
        }

        public void RelativeTime(string lhs, string rhs)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("clear;");
            // The trailing quote transposes the CSV matrix, so column 2 (time) and column 1
            // (values) used below are rows 2 and 1 of the file.
            sb.AppendLine("l = csvread('" + lhs + ".csv')';");
            sb.AppendLine("r = csvread('" + rhs + ".csv')';");
            sb.AppendLine("time = 2;");
            sb.AppendLine("values = 1;");
            sb.AppendLine("plot(l(:,time),l(:,values));");
            sb.AppendLine("hold on;");
            sb.AppendLine("plot(r(:,time),r(:,values));");
            sb.AppendLine("legend('" + lhs + "','" + rhs + "');");
            sb.AppendLine("hold off;");

            // For example lhs "a" and rhs "b" write relative_a_b.m, and All then calls
            // relative_a_b.
            _relativeScript = "relative_" + lhs + "_" + rhs;
            Write(_relativeScript + ".m", sb.ToString());
        }

        public void AbsoluteDeltaTime()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("clear;");
            sb.AppendLine("l = csvread('ladybug.csv');");
            sb.AppendLine("n = csvread('nmea.csv');");
            // Time stamps are column 5 of ladybug.csv and column 3 of nmea.csv; diff plots the gap
            // between consecutive stamps.
            sb.AppendLine("ltime = l(:,5);");
            sb.AppendLine("ntime = n(:,3);");
            sb.AppendLine("plot(diff(ntime));");
            sb.AppendLine("hold on;");
            sb.AppendLine("plot(diff(ltime));");
            sb.AppendLine("legend('nmea','ladybug');");
            sb.AppendLine("hold off;");

            Write("absoltedeltatime.m", sb.ToString());
        }

        public void Write(string name, string data)
        {
            var info = new FileInfo(Path.Combine(_dir.FullName, name));

            // Deleting first makes the append-mode writer start from an empty file, so the result
            // holds only data.
            if (info.Exists)
            {
                info.Delete();
            }

            using (var stream = new StreamWriter(info.FullName, true))
            {
                stream.Write(data);
            }
        }

        internal void CrossCorrelation(string prefix, List<double> crosscorr, List<int> offset)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("clear;");
            // The doubles are formatted with the invariant culture, so the decimal separator
            // is always a point in the MATLAB array.
            sb.Append(" cc = [");
            foreach (double c in crosscorr)
            {
                sb.Append(" " + c.ToString(CultureInfo.InvariantCulture));
            }
            // Offsets are paired with cc by position, and plot needs both lists to have the same
            // length.
            sb.AppendLine("];");

            sb.Append(" offset = [");
            foreach (int c in offset)
            {
                sb.Append(" " + c);
            }
            sb.AppendLine("];");

            sb.AppendLine("plot(offset,cc);");
            sb.AppendLine("ylabel('Average Err msec')");
            sb.AppendLine("xlabel('Shift-idx')");

            _crossCorrScript = "crosscorr_" + prefix;
            Write(_crossCorrScript + ".m", sb.ToString());
        }

        internal void ShiftedSignal()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("clear;");
            sb.AppendLine("l = csvread('shiftedladybug.csv');");
            sb.AppendLine("n = csvread('nmea.csv');");
            // Transposed, so the rows of shiftedladybug.csv become columns, and row 2 is plotted
            // as x against row 1.
            sb.AppendLine("ltime = l';");
            sb.AppendLine("ntime = n(:,3);");
            sb.AppendLine("plot(ntime);");
            sb.AppendLine("hold on;");
            sb.AppendLine("plot(ltime(:,2),ltime(:,1));");
            sb.AppendLine("legend('nmea','ladybug');");
            sb.AppendLine("hold off;");

            Write("shiftedladybug.m", sb.ToString());
        }
    }
}
