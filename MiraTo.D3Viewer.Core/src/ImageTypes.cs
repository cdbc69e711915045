namespace MiraTo.D3Viewer.Core
{
  /// <summary>
  /// This constants is to describe an image what has the number of 
  /// color-channel. Defined list are not contained all available image
  /// of scener.
  /// </summary>
  public enum ImageTypes
  {
    /// <summary>
    /// Sits apart from the 0 to 18 range, so range checks must allow for it.
    /// </summary>
    Binarized = 128,
    Complex16 = 18,
    Complex = 17,
    Floating = 16,
    UnsignLong = 15,
    SignLong = 14,
    Sign16 = 13,
    Index16 = 12,
    Index12 = 11,
    Index10 = 10,
    /// <summary>
    /// Index8 and RGB8 share value 1, so they compare equal and ToString may return either name.
    /// </summary>
    Index8 = 1,
    RGB48 = 9,
    RGB36 = 8,
    RGB30 = 7,
    Gray16 = 6,
    Gray12 = 5,
    Gray10 = 4,
    RGB24 = 3,
    RGB16 = 2,
    RGB8 = 1,
    Gray8 = 0,
    /// <summary>
    /// Invalid image type.
    /// </summary>
    NotImage = -1
  }
}
