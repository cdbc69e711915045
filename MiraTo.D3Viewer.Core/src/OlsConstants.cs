namespace MiraTo.D3Viewer.Core
{
	internal class OlsConstants
	{
		public static System.Drawing.Color BackgroundColor
		{
			get
			{
				System.Drawing.Color result;
				// This is opaque dark blue, with red 0, green 0 and blue 128.
				System.Drawing.Color color = System.Drawing.Color.FromArgb(0, 0, 128);
				result = color;
				return result;
			}
		}

		public static string CalibrationUnit
		{
			get
			{
				// The calibration unit is the plain-ASCII "um".
				return "um";
			}
		}
	}
}
