/*
 * Checks whether a string is an IPv4 address in dotted form, with four numbers separated by dots.
 */
using System.Text.RegularExpressions;


namespace Telviren.Recorder.Frontend.Core.Utilities
{
    public static class ConfigurationUtilities
    {
        public static bool IsValidIp(string ipadress)
        {
            return Regex.IsMatch(ipadress, @"\A(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\z");
        }
    }
}
