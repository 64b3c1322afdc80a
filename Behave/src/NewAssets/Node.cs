/*
 * Base for positioned assets: it keeps its own Point, and the point's dirty flag counts as the
 * node's.
 */
using System;
using ProtoBuf;

namespace Behave.NewAssets {
	[ProtoInclude(101, typeof(Behave.NewAssets.Component))]
	[ProtoContract(Name=@"Node")]
	internal abstract class Node : Behave.NewAssets.Asset {
		[ProtoMember(1, Name=@"Position")]
		internal Behave.NewAssets.Point m_Position = new Behave.NewAssets.Point();

		
		internal Node() {
		}

		
		public Node(Behave.NewAssets.Node original) {
			this.m_Position = new Behave.NewAssets.Point(original.m_Position);
		}

		
		/// <summary>
		/// Dirty when the node or its position is dirty; setting false also clears the position's
		/// flag, while setting true marks only the node.
		/// </summary>
		public override System.Boolean IsDirty {
			get {
				return this.m_Position.IsDirty || this.m_IsDirty;
			}
			set {
				this.m_IsDirty = value;
				if (!(value)) {
					this.m_Position.IsDirty = false;
				}
			}
		}

		
		public Behave.NewAssets.Point Position {
			get {
				return this.m_Position;
			}
			set {
				// An equal point is ignored; otherwise a new Point built from value is stored
				// rather than value itself.
				if (this.m_Position.Equals(value)) {
					return;
				}
				this.m_Position = new Behave.NewAssets.Point(value);
				this.IsDirty = true;
			}
		}
	}
}
