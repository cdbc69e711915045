using System;

namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// Type of texturing mode.
  /// </summary>
  public enum RenderingTextureType
  {
    /// <summary>
    /// 3 seams for texturing which are different each others.
    /// </summary>
    D3,
    /// <summary>
    /// Combined MOT, COR and SAG images into the one image.
    /// </summary>
    MixShading,
  }
}
