/*
 * Names pseudo-color palettes; the numeric values do not follow declaration order, e.g. Mono is 2.
 */
namespace MiraTo.D3Viewer.Core
{
  public enum PseudoColors
  {
    Rainbow = 0,
    Rainbow2 = 1,
    Blue = 4,
    Green = 5,
    Red = 6,
    Yellow = 7,
    Cyan = 8,
    Magenta = 9,
    Mono = 2,
    Gold = 3,
    User = 10,
  }
}
