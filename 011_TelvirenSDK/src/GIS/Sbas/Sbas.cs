// Files of the SDK import this namespace (Hchdg.cs) without using a type of it; declaring it lets
// them compile.
namespace Telviren.SDK.GIS.Sbas
{
}
