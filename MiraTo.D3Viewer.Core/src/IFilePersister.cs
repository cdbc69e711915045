/*
 * Loads D3ViewerData from a file name and saves it back to one.
 */
using MiraTo;

namespace MiraTo.D3Viewer.Core
{
  public interface IFilePersister 
  {
    D3ViewerData Load(string strFileName);
    void Save(string strFileName, D3ViewerData data);
  }
}
