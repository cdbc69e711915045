/*
 * Fixed numbers for the 3D view: the model box spans -1 to 1 on each axis, and text, axis tips,
 * graduations and the colour guide sit at set offsets from its edges. Derived entries are static
 * readonly fields computed from the box limits when the class is first used; the divide counts,
 * drawing time, default pseudo-colour, value format and default divide count are compile-time
 * constants.
 */
namespace MiraTo.D3Viewer.Core
{
    internal class D3ViewerConstants
    {
        /// <summary>
        /// These limits describe the uniform space before OptimizeAxisRange scales each axis by its
        /// ratio.
        /// </summary>
        public static readonly double ModelXMin = -1;
        public static readonly double ModelXMax = 1;
        public static readonly double ModelYMin = -1;
        public static readonly double ModelYMax = 1;
        public static readonly double ModelZMin = -1;
        public static readonly double ModelZMax = 1;

        public static readonly double DefaultPerspectiveAngle = 0.69813170079773179;
        /// <summary>
        /// Near and far clip planes for both the perspective and the parallel projections set in
        /// Render.
        /// </summary>
        public static readonly double ZNear = 0.1;
        public static readonly double ZFar = 30;

        public static readonly double MeshOffset = 0.02;

        public static readonly double AxisTextOffset = 0.2;
        /// <summary>
        /// Each text limit lies 0.2 outside the box: X runs from -1.2 to 1.2, and likewise for Y
        /// and Z.
        /// </summary>
        public static readonly double AxisTextXMin = ModelXMin - AxisTextOffset;
        public static readonly double AxisTextXMax = ModelXMax + AxisTextOffset;
        public static readonly double AxisTextYMin = ModelYMin - AxisTextOffset;
        public static readonly double AxisTextYMax = ModelYMax + AxisTextOffset;
        public static readonly double AxisTextZMin = ModelZMin - AxisTextOffset;
        public static readonly double AxisTextZMax = ModelZMax + AxisTextOffset;

        public static readonly double AxisTopOffset = 0.3;
        /// <summary>
        /// Axis tips lie 0.3 beyond the upper box edge, which puts each one at 1.3.
        /// </summary>
        public static readonly double AxisXTop = ModelXMax + AxisTopOffset;
        public static readonly double AxisYTop = ModelYMax + AxisTopOffset;
        public static readonly double AxisZTop = ModelZMax + AxisTopOffset;

        /// <summary>
        /// Compile-time constants, so their values are built into code that uses them.
        /// </summary>
        public const int GraduationXDivide = 5;
        public const int GraduationYDivide = 4;
        public const int GraduationZDivide = 2;
        public static readonly double GraduationZOffset = -0.0015;

        /// <summary>
        /// The colour guide band runs from X -1.4 to -1.2, left of the box, starting at Z -1.
        /// </summary>
        public static readonly double ColorGuideLeft = ModelXMin - 0.4;
        public static readonly double ColorGuideRight = ModelXMin - 0.2;
        public static readonly double ColorGuideY = ModelZMin;
        public static readonly double ColorGuideStep = 0.05;

        public static readonly double ArrowLength = 0.1;
        public static readonly double ArrowWidth = 0.03;

        public static readonly double AxisXTextX = 1.35;
        public static readonly double AxisXTextY = -1;
        public static readonly double AxisXTextZ = -1;
        public static readonly double AxisYTextX = -1;
        public static readonly double AxisYTextY = 1.4;
        public static readonly double AxisYTextZ = -1;
        public static readonly double AxisZTextX = -1;
        public static readonly double AxisZTextY = -1;
        public static readonly double AxisZTextZOffset = 0.05;

        public static readonly double OriginGraduationX = -1.2;
        public static readonly double OriginGraduationY = -1.2;
        public static readonly double OriginGraduationZ = -1;

        public static readonly double AxisXGraduationY = -1.5;
        public static readonly double AxisXGraduationZ = -1.3;
        public static readonly double AxisYGraduationX = -1.5;
        public static readonly double AxisYGraduationZ = -1;
        public static readonly double AxisZGraduationX = -1.5;
        public static readonly double AxisZGraduationY = -1;
        public static readonly double AxisZGraduationZOffset = 0.1;

        public const int D2ModelDrawingTime = 500;
        public static readonly double DefaultZ = -5;
        public static readonly double TranslateRatio = 6;
        public static readonly double RotateXRatio = 2.4;
        public static readonly double RotateYRatio = 2.4;
        public static readonly double ContinueRotateXRatio = 3;
        public static readonly double ContinueRotateYRatio = 3;

        public const PseudoColors DefaultPseudoColor = PseudoColors.Rainbow;
        /// <summary>
        /// 目盛りの数値の書式。
        /// </summary>
        public const string ValueFormat = "0.###";
        public const int DefaultDivideCount = 100;
    }
}
