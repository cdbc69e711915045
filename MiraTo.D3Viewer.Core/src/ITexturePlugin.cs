namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// This interface requires owner object to implementation for ITexture
  /// interface.
  /// </summary>
  public interface ITexturePlugin
  {
    /// <summary>
    /// Called when object is attached to seams.
    /// </summary>
    /// <param name="texture">New texture.</param>
    void Attached(ITexture texture);
    /// <summary>
    /// Called when object is detached from seams.
    /// </summary>
    /// <param name="texture">Center texture.</param>
    void Detached(ITexture texture);
    /// <summary>
    /// Called when image data is newed to send.
    /// </summary>
    void OnSetImage();
  }
}
