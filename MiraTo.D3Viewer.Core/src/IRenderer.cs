using System;
using System.Drawing;
using System.Runtime.InteropServices;
using MiraTo.D2Model.Roi;

namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// This is resource for device independent capability, and optimize for
  /// 3D display operation.
  /// </summary>
  public interface IRenderer : IDisposable
  {
    /// <summary>
    /// Retrieves information of the current model view, which is used when
    /// current rendering such as translation(drag), rotation, etc.
    /// </summary>
    ModelView CurrentModelView { get; }
    /// <summary>
    /// Brings facade of the manager of 3D models operated current 3D display.
    /// </summary>
    ID3ModelManager FrontModels { get; }
    /// <summary>
    /// Second model manager, alongside FrontModels, with the same ID3ModelManager facade.
    /// </summary>
    ID3ModelManager BackModels { get; }

    /// <summary>
    /// Takes the initial drawing surface size; SetSize takes later size changes.
    /// </summary>
    void Setup(Size size);

    void SetSize(Size size);

    /// <summary>
    /// Translates in modelview for spatial coordinates and orientation on 
    /// specified order. 
    /// </summary>
    /// <param name="modelView">Object specified the modelview.</param>
    void Render(ModelView modelView);

    /// <summary>
    /// Presents the frame drawn by Render; call it after Render so the frame becomes visible.
    /// </summary>
    void SwapBuffers();

    /// <summary>
    /// Sets vertex for data in 3D model. 
    /// This is called when creating 3D model. 
    /// </summary>
    /// <param name="point">3-dimension value.</param>
    void SetVertex(Point3D point);

    /// <summary>
    /// Sets a color for material in 3D model. This is called when creating 3D model. 
    /// </summary>
    void SetMaterialColor(Color color);
    /// <summary>
    /// Sets seams which is for texturing
    /// </summary>
    void SelectTexture(RenderingTextureType type);
    /// <summary>
    /// Point used to place the seam chosen by SelectTexture.
    /// </summary>
    void SetTexturePoint(Point point);
    /// <summary>
    /// Translates from model value(X, Y, Z) to device independent value.
    /// The currently set coordinate system is used.
    /// </summary>
    /// <param name="model">Model value.</param>
    /// <returns>Device independent value transformed model value.</returns>
    Point3D ModelToD3(Point3 model);
    /// <summary>
    /// Goes the opposite way to ModelToD3, from device-independent values back to model values.
    /// </summary>
    Point3 D3ToModel(Point3D d3);
    /// <summary>
    /// Maps a 2D control point to a device-independent 3D position; GetD2Position maps the other
    /// way.
    /// </summary>
    Point3D GetD3Position(Point point);
    Point GetD2Position(Point3D point);

    /// <summary>
    /// Sets flag if ignoring the color of lighting. 
    /// </summary>
    /// <param name="value">Ignore flag.</param>
    void EnableStrictColorLight([MarshalAs(UnmanagedType.U1)]bool value);

    /// <summary>
    /// Retrieves a bounding box of the this clipping space which get by doing
    /// intersect.
    /// </summary>
    /// <returns>Bounding box of the clipping space.</returns>
    Rectangle GetClippingBounds();

    /// <summary>
    /// Sets rendering plugin that called when texturing image is newed.
    /// </summary>
    void SetTexturePlugin(ITexturePlugin plugin);
  }
}
