/*
 * Supplies a fixed background color and the calibration unit text as static properties.
 */
namespace MiraTo.D3Viewer.Core
{
	internal class OlsConstants
	{
		public static System.Drawing.Color BackgroundColor
		{
			get
			{
				return System.Drawing.Color.FromArgb(0, 0, 128);
			}
		}

		public static string CalibrationUnit
		{
			get
			{
				return "um";
			}
		}
	}
}
