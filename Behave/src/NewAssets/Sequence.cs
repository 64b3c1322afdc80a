/*
 * Sequence declares no fields of its own, so all of its state, including its outputs and their
 * order, lives in its base types.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// Ticks its outputs in order. Adds only its own Description.
	/// </summary>
	[ProtoContract(Name = @"Sequence")]
	internal class Sequence : OutputComponent
	{
		internal Sequence()
		{
		}

		public Sequence(Tree tree)
			: base(tree)
		{
		}

		/// <summary>
		/// Component.Copy calls this constructor by reflection with the original and the target
		/// tree. The base constructors do all of the copying.
		/// </summary>
		public Sequence(Sequence original, Tree tree)
			: base(original, tree)
		{
		}

		public override string Description
		{
			get
			{
				return "Sequences tick their children one at a time, from left to right.\n\nWhen a child returns Success, the Sequence moves on to the next child. When the last child returns Success, the Sequence returns Success.\n\nWhen a child returns Failure, the Sequence resets and returns Failure.\n\nWhile a child returns Running, the Sequence returns Running and ticks that same child again on its next tick.";
			}
		}
	}
}
