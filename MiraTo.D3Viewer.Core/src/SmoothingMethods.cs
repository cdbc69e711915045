/*
 * Names two moving-average smoothing methods, exponential and weighted.
 */
namespace MiraTo.D3Viewer.Core
{
  public enum SmoothingMethods
  {
    ExponentialMovingAverage,
    WeightedMovingAverage,
  }
}
