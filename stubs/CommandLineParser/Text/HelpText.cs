// Stand-in for CommandLineParser 1.9: the Recorder Frontend's Options imports this namespace; the help text of 2.x
// is what the parser prints.
namespace CommandLine.Text
{
    public class HelpText
    {
    }
}
