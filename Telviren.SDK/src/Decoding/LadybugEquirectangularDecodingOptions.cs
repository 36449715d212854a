/*
 * Extends DecodingOptions with an optional output size and tone mapping settings; null means a
 * value was not given.
 */
using System.Drawing;
using Telviren.SDK.Decoding.Ladybug;

namespace Telviren.SDK.Decoding
{
  public class LadybugEquirectangularDecodingOptions: DecodingOptions
  {
    public Size? EquirectangularSize { get; set; }
    public LadybugToneMappingParams? LadybugToneMappingParams { get; set; }
  }
}
