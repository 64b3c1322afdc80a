/*
 * A decorator node type with no state beyond DecoratorComponent, serialized as protobuf include
 * tag 101 of that base. All four constructors only forward their arguments to the matching base
 * constructor.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Behave.NewAssets
{
	[ProtoContract(Name = @"Interrupter")]
    class Interrupter : DecoratorComponent
    {
        internal Interrupter()
        {
        }
        public Interrupter(Tree tree)
            : base(tree)
        {
        }

        public Interrupter(Interrupter original, Tree tree)
            : base(original, tree)
        {
        }

        public Interrupter(Behave.Assets.Interrupter original, Dictionary<Behave.Assets.Tree, Tree> treeMapping, Tree tree)
            : base(original, treeMapping, tree)
        {
        }

        /// <summary>
        /// Fixed help text: a control Failure resets the node and fails, a Success lets the tick
        /// pass through, and a Running delays the child.
        /// </summary>
        public override string Description
        {
            get
            {
                return "Interrupters are evaluated every tick a connection going through them is.\n\nEach evaluation, the interrupter ticks its control input and if the result is Failure, in stead of (in case of Success) letting the tick pass through, it resets and returns Failure itself.\n\nControl tick resulting in Running effectively delays child execution."; 
			}
        }
    }
}
