// Stand-in for CommandLineParser 1.9: the option attributes that the Recorder Frontend's Options carries.
using System;
using System.Reflection;

[assembly: AssemblyVersion("1.9.71.2")]

namespace CommandLine
{
    /// <summary>An option with a one-letter and a long name, e.g. -c / --config.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; private set; }
        public string LongName { get; private set; }
        public string HelpText { get; set; }
        public object DefaultValue { get; set; }
    }

    /// <summary>An option that takes the values following it, e.g. -p a.dll b.dll.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OptionArrayAttribute : OptionAttribute
    {
        public OptionArrayAttribute(char shortName, string longName) : base(shortName, longName)
        {
        }
    }
}
