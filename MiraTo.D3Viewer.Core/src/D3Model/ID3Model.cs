/*
 * Declares a 3D model that can be switched on or off and drawn.
 */
using System.Runtime.InteropServices;

namespace MiraTo.D3Viewer.Core.D3Model 
{
  public interface ID3Model
  {
    bool Enabled
    {
      // U1 marshals the bool as a single byte for native callers.
      [return: MarshalAs(UnmanagedType.U1)] get;
      [param: MarshalAs(UnmanagedType.U1)] set;
    }
    void Render();
  }
}
