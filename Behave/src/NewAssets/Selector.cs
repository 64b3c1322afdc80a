/*
 * The three constructors serve the serializer, new nodes in a tree, and Component.Copy, which
 * looks up the (Selector, Tree) form by reflection.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Tries its outputs in order until one succeeds. Adds only its own Description.
	/// </summary>
	[ProtoContract(Name = @"Selector")]
	internal class Selector : OutputComponent
	{
		/// <summary>
		/// Leaves the node outside any tree. Tree.OnDeserialized sets its tree after loading.
		/// </summary>
		internal Selector()
		{
		}

		public Selector(Tree tree)
			: base(tree)
		{
		}

		public Selector(Selector original, Tree tree)
			: base(original, tree)
		{
		}

		public override string Description
		{
			get
			{
				return "Selectors tick their children one at a time, from left to right.\n\nWhen a child returns Failure, the Selector moves on to the next child. When the last child returns Failure, the Selector returns Failure.\n\nWhen a child returns Success, the Selector resets and returns Success.\n\nWhile a child returns Running, the Selector returns Running and ticks that same child again on its next tick.";
			}
		}
	}
}
