/*
 * Chooses whether a surface is colored per vertex or by texture.
 */
namespace MiraTo.D3Viewer.Core
{
  public enum SurfaceDrawingMethods
  {
    VertexColor,
    Texture,
  }
}
