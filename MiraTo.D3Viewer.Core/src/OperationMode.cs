/*
 * Internal modes for no operation, translation or rotation; None is zero, the default.
 */
namespace MiraTo.D3Viewer.Core
{
  internal enum OperationMode
  {
    None = 0,
    Translate = 1,
    Rotate = 2
  }
}
