/*
 * Declares the Repeater decorator, which adds only constructors and its Description. Its child
 * output and its control connection are held by the base types.
 */
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"Repeater")]
	internal class Repeater : DecoratorComponent
	{
		internal Repeater()
		{
		}

		public Repeater(Tree tree)
			: base(tree)
		{
		}

		/// <summary>
		/// Component.Copy finds this constructor by reflection on the (Repeater, Tree) signature.
		/// </summary>
		public Repeater(Repeater original, Tree tree)
			: base(original, tree)
		{
		}

		public override string Description
		{
			get
			{
				return "Repeaters tick their child over and over.\n\nEach time the child completes, the Repeater ticks its control input. If the control returns Success, the child is reset and run again and the Repeater returns Running.\n\nIf the control returns Failure, the Repeater stops and returns the last result of its child.\n\nControl tick resulting in Running delays the next repetition.";
			}
		}
	}
}
