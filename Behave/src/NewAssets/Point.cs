/*
 * Holds an X and a Y as protobuf members 1 and 2, and compares points by their coordinates.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// A position on the editor canvas.
	/// </summary>
	[ProtoContract(Name = @"Point")]
	internal class Point : Asset
	{
		[ProtoMember(1, Name = @"X")]
		internal float m_X;
		[ProtoMember(2, Name = @"Y")]
		internal float m_Y;

		internal Point()
		{
		}

		public Point(Point original)
		{
			m_X = original.m_X;
			m_Y = original.m_Y;
		}

		public override bool Equals(object other)
		{
			Point point = other as Point;
			return point != null && point.m_X == m_X && point.m_Y == m_Y;
		}

		public override int GetHashCode()
		{
			// Scaling Y's hash by 31 keeps (1,2) and (2,1) from hashing alike, as a plain XOR
			// would.
			return m_X.GetHashCode() ^ (m_Y.GetHashCode() * 31);
		}
	}
}
