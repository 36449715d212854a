// Files of the SDK import this namespace (SignalFromSequenceFile.cs) without using a type of it;
// declaring it lets them compile.
namespace Telviren.SDK.GIS.GPS.Formats
{
}
