/*
 * Base for components with an ordered list of child connections. The list is serialized by
 * reference, while each connection's m_From back-link is cleared before writing and restored after
 * writing and after reading. Dirtiness includes every connection, and clearing the flag cascades
 * to them. Outputs can be moved one step in either direction with wraparound, or the whole subtree
 * can be purged. The ProtoInclude tags choose the concrete subtype during deserialization.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets {
	[ProtoInclude(106, typeof(Behave.NewAssets.Parallel))]
	[ProtoInclude(101, typeof(Behave.NewAssets.Decorator))]
	[ProtoInclude(102, typeof(Behave.NewAssets.DecoratorComponent))]
	[ProtoInclude(103, typeof(Behave.NewAssets.Sequence))]
	[ProtoInclude(105, typeof(Behave.NewAssets.PrioritySelector))]
	[ProtoInclude(104, typeof(Behave.NewAssets.Selector))]
	[ProtoContract(Name=@"OutputComponent")]
	internal abstract class OutputComponent : Behave.NewAssets.Component {
		/// <summary>
		/// Editor selection among the outputs, not serialized; RemoveOutput and PurgeSubTree reset
		/// it.
		/// </summary>
		private Behave.NewAssets.Connection m_SelectedOutput;

		
		[ProtoMember(1, AsReference=true, Name=@"Output")]
		internal List<Behave.NewAssets.Connection> m_Output = new List<Behave.NewAssets.Connection>();

		
		internal OutputComponent() {
		}

		
		public OutputComponent(Behave.NewAssets.Tree tree) : base(tree) {
		}

		
		/// <summary>
		/// Copies each child subtree into tree through Component.Copy and links the copy from this
		/// node with a new Connection.
		/// </summary>
		public OutputComponent(Behave.NewAssets.OutputComponent original, Behave.NewAssets.Tree tree) : base(original, tree) {
			foreach (Behave.NewAssets.Connection connection in original.Output) {
				new Behave.NewAssets.Connection(this, Behave.NewAssets.Component.Copy(connection.To, tree), false);
			}
		}

		
		/// <summary>
		/// Converts each older-format child through Component.Copy, passing treeMapping so
		/// references resolve to converted trees, and links it from this node with a new
		/// Connection.
		/// </summary>
		public OutputComponent(Behave.Assets.OutputComponent original, Dictionary<Behave.Assets.Tree, Behave.NewAssets.Tree> treeMapping, Behave.NewAssets.Tree tree) : base(original, treeMapping, tree) {
			foreach (Behave.Assets.Connection connection in original.Output) {
				new Behave.NewAssets.Connection(this, Behave.NewAssets.Component.Copy(connection.To, treeMapping, tree), false);
			}
		}

		
		[ProtoAfterDeserialization]
		internal override void OnDeserialized() {
			base.OnDeserialized();
			foreach (Behave.NewAssets.Connection connection in this.m_Output) {
				connection.m_From = this;
			}
		}

		
		[ProtoBeforeSerialization]
		internal override void OnPreSerialization() {
			base.OnPreSerialization();
			foreach (Behave.NewAssets.Connection connection in this.m_Output) {
				connection.m_From = null;
			}
		}

		
		/// <summary>
		/// Reuses OnDeserialized, which also runs base.OnDeserialized, to restore the m_From links
		/// cleared before writing.
		/// </summary>
		[ProtoAfterSerialization]
		internal override void OnPostSerialisation() {
			this.OnDeserialized();
		}

		
		/// <summary>
		/// Dirty when the component or any output connection is dirty. Clearing clears each
		/// connection before the base flag.
		/// </summary>
		public override System.Boolean IsDirty {
			get {
				if (base.IsDirty) {
					return true;
				}
				foreach (Behave.NewAssets.Connection connection in this.m_Output) {
					if (connection.IsDirty) {
						return true;
					}
				}
				return false;
			}
			set {
				if (!(value)) {
					foreach (Behave.NewAssets.Connection connection in this.m_Output) {
						connection.IsDirty = false;
					}
				}
				base.IsDirty = value;
			}
		}

		
		public ReadOnlyCollection<Behave.NewAssets.Connection> Output {
			get {
				return this.m_Output.AsReadOnly();
			}
		}

		
		/// <summary>
		/// Returns a new list holding only the enabled connections, built at the moment of the
		/// call.
		/// </summary>
		public List<Behave.NewAssets.Connection> GetEnabledOutput() {
			return this.m_Output.Where(delegate(Behave.NewAssets.Connection connection) {
					return connection.Enabled;
				}).ToList();
		}

		
		public Behave.NewAssets.Connection SelectedOutput {
			get {
				return this.m_SelectedOutput;
			}
			set {
				if (this.m_SelectedOutput == value) {
					return;
				}
				this.m_SelectedOutput = value;
				this.IsDirty = true;
			}
		}

		
		public virtual Behave.NewAssets.Connection AddOutput(Behave.NewAssets.Connection connection) {
			if (this.m_Output.Contains(connection)) {
				return connection;
			}
			this.m_Output.Add(connection);
			this.IsDirty = true;
			return connection;
		}

		
		public virtual System.Boolean RemoveOutput(Behave.NewAssets.Connection connection) {
			if (!(this.m_Output.Contains(connection))) {
				return false;
			}
			this.m_Output.Remove(connection);
			if (this.m_SelectedOutput == connection) {
				this.m_SelectedOutput = null;
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Moves a connection one step toward the front, and the first one wraps to the end. With
		/// A, B, C, moving A gives B, C, A, and moving C gives A, C, B. A connection not in the
		/// list returns false.
		/// </summary>
		public virtual System.Boolean MoveBack(Behave.NewAssets.Connection connection) {
			System.Int32 i = this.m_Output.IndexOf(connection);
			if (i == -1) {
				return false;
			}
			this.m_Output.RemoveAt(i);
			if (i == 0) {
				this.m_Output.Add(connection);
			} else {
				this.m_Output.Insert(i - 1, connection);
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Moves a connection one step toward the back. After the removal the count drops, so an
		/// index equal to the new count means the connection was last, and it wraps to the front.
		/// With A, B, C, moving C gives C, A, B.
		/// </summary>
		public virtual System.Boolean MoveForward(Behave.NewAssets.Connection connection) {
			System.Int32 i = this.m_Output.IndexOf(connection);
			if (i == -1) {
				return false;
			}
			this.m_Output.RemoveAt(i);
			if (i == this.m_Output.Count) {
				this.m_Output.Insert(0, connection);
			} else {
				this.m_Output.Insert(i + 1, connection);
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Removes every descendant from the tree, depth first, detaching each one from its input
		/// before removal. It then drops this node's own connections and its selected output. Null
		/// targets are skipped.
		/// </summary>
		public virtual void PurgeSubTree() {
			foreach (Behave.NewAssets.Connection connection in this.m_Output) {
				if (connection.To == null) {
					continue;
				}
				connection.To.Input = null;
				this.Tree.Remove(connection.To);
				if (connection.To is Behave.NewAssets.OutputComponent) {
					((Behave.NewAssets.OutputComponent)(connection.To)).PurgeSubTree();
				}
			}
			// The list is cleared directly, so the component is not marked dirty here.
			this.m_Output.Clear();
			this.m_SelectedOutput = null;
		}
	}
}
