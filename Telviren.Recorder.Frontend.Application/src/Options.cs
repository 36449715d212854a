/*
 * Holds the command-line switches that Program fills through the CommandLine parser: tab plugin
 * assemblies, a help flag and a configuration file path.
 */
using CommandLine;
using CommandLine.Text;

namespace Telviren.Recorder.Frontend.Application
{
	/// <summary>
	/// Options object
	/// </summary>
	public class Options
	{
		/// <summary>
		/// The empty default leaves an empty array when no plugin is given on the command line.
		/// </summary>
		[OptionArray('p', "plugin", DefaultValue = new string[] { }, HelpText = "A tab plugin to load")]
		public string[] PluginAssemblies { get; set; }

		[Option('h', "help", HelpText = "Shows this help text")]
		public bool ShowHelp { get; set; }

		[Option('c', "config", HelpText = "Which configuration file to load")]
		public string ConfigurationFile { get; set; }
	}
}
