/*
 * Registers the "Sample" operation, which builds a Sample from an input directory, an output
 * directory and one or more percentage ranges.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace StreamTools
{
    class SampleFactory : IOperationFactory
    {
        public string Name
        {
            get
            {
                return "Sample";
            }
        }

        public IOperation Create(string[] args)
        {
            // With fewer than four arguments it prints usage and returns null. Otherwise every
            // argument from the fourth onward is passed on as a range.
            if (args.Length < 4)
            {
                Console.WriteLine("Usage: {1} {0} <input dir> <output dir> <0%-100%> [0%-100%] ...", Name, Path.GetFileName(Assembly.GetExecutingAssembly().Location));
                Console.WriteLine("Example: {1} {0} SomeRecording SampledRecording 40%-50%", Name, Path.GetFileName(Assembly.GetExecutingAssembly().Location));
                return null;
            }

            return new Sample(args[1], args[2], args.Skip(3));
        }
    }
}
