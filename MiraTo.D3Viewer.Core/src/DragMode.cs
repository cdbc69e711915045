/*
 * Names the mouse drag under way: none, moving, or resizing by a corner or an edge.
 */
namespace MiraTo.D3Viewer.Core
{
	internal enum DragMode
	{
		None = 0,
		Move = 1,
		SizeTopLeft = 2,
		SizeBottomLeft = 3,
		SizeTopRight = 4,
		SizeBottomRight = 5,
		SizeLeft = 6,
		SizeTop = 7,
		SizeRight = 8,
		SizeBottom = 9,
	}
}
