using System.Windows.Forms;

namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// This interface must be implemented by all operation class what is used 
  /// for editing control. The operation, which is specified by this interface,
  /// is to be accessed and controled by 3D display editor.
  /// </summary>
  public interface ID3ViewerControlOperation
  {
    /// <summary>
    /// Closes or sets off operations with current editing control.
    /// </summary>
    void Initialize();
    /// <summary>
    /// Do remained actions with current editing control. And then, deletes all
    /// variables for operating editing control.
    /// </summary>
    void Uninitialize();

    /// <summary>
    /// This is called when mouse-down is actuated on editing control.
    /// </summary>
    /// <param name="sender">Control which had actuated this event.</param>
    /// <param name="e">Mouse arguments for this event.</param>
    void MouseDown(object sender, MouseEventArgs e);
    /// <summary>
    /// This is called when mouse-release is actuated on editing control.
    /// </summary>
    /// <param name="sender">Control which had actuated this event.</param>
    /// <param name="e">Mouse arguments for this event.</param>
    void MouseUp(object sender, MouseEventArgs e);
    /// <summary>
    /// This is called when mouse is moving on editing control.
    /// </summary>
    /// <param name="sender">Control which had actuated this event.</param>
    /// <param name="e">Mouse arguments for this event.</param>
    void MouseMove(object sender, MouseEventArgs e);
    /// <summary>
    /// This is called when mouse-wheel is actuated on editing control.
    /// </summary>
    /// <param name="sender">Control which had actuated this event.</param>
    /// <param name="e">Mouse arguments for this event.</param>
    void MouseWheel(object sender, MouseEventArgs e);
  }
}
