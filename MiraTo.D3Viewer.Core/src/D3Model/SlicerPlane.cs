/*
 * Names the three axis-aligned planes, each spanned by two coordinate axes.
 */
namespace MiraTo.D3Viewer.Core.D3Model
{
  public enum SlicerPlane
  {
    OrthogonalXY,
    OrthogonalXZ,
    OrthogonalYZ,
  }
}
