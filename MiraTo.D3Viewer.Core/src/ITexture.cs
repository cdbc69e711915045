/*
 * Declares a disposable texture that holds a Dib, takes new images, and accepts an ITexturePlugin.
 */
using System;
using System.Drawing;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
  public interface ITexture : IDisposable
  {
    Dib DibTexture { get; }
    void TransferImage(Dib dib);
    void Activate();
    void SetPoint(Point point);
    void SetPlugin(ITexturePlugin plugin);
  }
}
