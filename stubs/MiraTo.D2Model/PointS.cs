// Stand-in for MiraTo.D2Model.PointS of the outside library MiraTo.D2Model: a point held as two shorts.
namespace MiraTo.D2Model
{
	public struct PointS
	{
		short x;
		short y;

		public PointS( int x, int y )
		{
			this.x = (short)x;
			this.y = (short)y;
		}

		public short X
		{
			get{ return x;}
			set{ x = value;}
		}

		public short Y
		{
			get{ return y;}
			set{ y = value;}
		}
	}
}
