// Stand-in for CsvHelper 2.x: loads the served CsvHelper 7 (embedded in this assembly, see
// CsvHelper.csproj) and calls its parser and writer through reflection.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

[assembly: AssemblyVersion("2.16.0.0")]

namespace CsvHelper
{
    internal static class CsvHelper7
    {
        private static readonly Assembly Library = Load();

        private static Assembly Load()
        {
            using (var stream = typeof(CsvHelper7).Assembly.GetManifestResourceStream("csvhelper7/CsvHelper.dll"))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return Assembly.Load(memory.ToArray());
            }
        }

        /// <summary>A CsvHelper 7 configuration with the culture given.</summary>
        private static object Configuration(CultureInfo culture)
        {
            var configuration = Activator.CreateInstance(Library.GetType("CsvHelper.Configuration.Configuration", true));
            configuration.GetType().GetProperty("CultureInfo").SetValue(configuration, culture);
            return configuration;
        }

        /// <summary>A CsvHelper 7 CsvParser reading the text.</summary>
        internal static object CreateParser(TextReader reader, CultureInfo culture)
        {
            return Invoke(() => Activator.CreateInstance(Library.GetType("CsvHelper.CsvParser", true), reader, Configuration(culture)));
        }

        /// <summary>A CsvHelper 7 CsvWriter writing to the text writer.</summary>
        internal static object CreateWriter(TextWriter writer, CultureInfo culture)
        {
            return Invoke(() => Activator.CreateInstance(Library.GetType("CsvHelper.CsvWriter", true), writer, Configuration(culture)));
        }

        /// <summary>The parser's next row, or null at the end.</summary>
        internal static string[] ReadRow(object parser)
        {
            return (string[])Invoke(() => parser.GetType().GetMethod("Read", Type.EmptyTypes).Invoke(parser, null));
        }

        /// <summary>Writes the fields as one row.</summary>
        internal static void WriteRow(object writer, string[] fields)
        {
            var writeField = writer.GetType().GetMethod("WriteField", new[] { typeof(string) });
            foreach (var field in fields)
            {
                Invoke(() => writeField.Invoke(writer, new object[] { field }));
            }
            Invoke(() => writer.GetType().GetMethod("NextRecord", Type.EmptyTypes).Invoke(writer, null));
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
