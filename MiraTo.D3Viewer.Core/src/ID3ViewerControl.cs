using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MiraTo.D2Model.Drawing;

namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// This control has the optimized control for 3D display. Specially, this
  /// control has the optimized function for texturing image. Supported texture
  /// sizes are 64, 128, 256, 512 pixel. This is not supported texturing that
  /// size are lower than 64 pixel or higher than 512 pixel.
  /// </summary>
  public interface ID3ViewerControl
  {
    /// <summary>
    /// Handles the D3 viewer data.
    /// </summary>
    D3ViewerData D3ViewerData { get; }
    /// <summary>
    /// Gets or sets info of the current view for device indpendent display.
    /// </summary>
    ModelView ModelView { get; }
    /// <summary>
    /// Can use this for other control to create control as child.
    /// </summary>
    IRenderer Renderer { get; }
    /// <summary>
    /// Can use this for other control to determine if this repare to draw.
    /// </summary>
    bool Ready { [return: MarshalAs(UnmanagedType.U1)] get; }
    /// <summary>
    /// Do not use this.
    /// </summary>
    [Obsolete]
    Control D2ViewerControl { get; }
    /// <summary>
    /// Manager of 2D ROIs.
    /// </summary>
    D2ModelManager D2ModelManager { get; }
    /// <summary>
    /// Sets a operation for editing control. The operation class for each
    /// multiple-use don't need to create object. New class for other
    /// operation is needed 2D surface for, only.
    /// </summary>
    /// <param name="operation">
    /// Operation object has been set.
    /// </param>
    void SetOperation(ID3ViewerControlOperation operation);
    /// <summary>
    /// Sets the 3D data, and then this data is rendering.
    /// </summary>
    /// <param name="data">3D data.</param>
    void SetData(D3ViewerData data);
    /// <summary>
    /// Paint control. Never reset a synchronizing display if waiting until 
    /// background process is done.
    /// </summary>
    void Render();
    /// <summary>
    /// Suspend control to paint. This is called for synchronizing the display
    /// with background process.
    /// </summary>
    void SuspendRender();
    /// <summary>
    /// Re-starts the paint function which has been suspended.
    /// </summary>
    void ResumeRender();
    /// <summary>
    /// Do not use this.
    /// </summary>
    Image GetImage();
    /// <summary>
    /// Initializes operated variables in control to default values.
    /// </summary>
    void Reset();
  }
}
