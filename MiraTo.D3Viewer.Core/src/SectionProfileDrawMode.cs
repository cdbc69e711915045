/*
 * Internal choice of vertical, horizontal or free section profile drawing.
 */
namespace MiraTo.D3Viewer.Core
{
  internal enum SectionProfileDrawMode
  {
    Vertical,
    Horizontal,
    Free,
  }
}
