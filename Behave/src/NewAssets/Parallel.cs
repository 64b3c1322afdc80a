/*
 * Flow-control component whose settings say how a child counts as done and how many children must
 * be done before it succeeds; Description explains the run-time behaviour. ComponentCompletion
 * starts as All and ChildCompletion as its enum's default value. Both setters mark the component
 * dirty only on a real change. The class holds these two settings and the help text, with no tick
 * logic.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Behave.NewAssets {
	[ProtoContract(Name=@"Parallel")]
	internal class Parallel : Behave.NewAssets.OutputComponent {
		[ProtoMember(1, Name=@"ComponentCompletion")]
		internal ComponentCompletionType m_ComponentCompletion = ComponentCompletionType.All;

		[ProtoMember(2, Name=@"ChildCompletion")]
		internal ChildCompletionType m_ChildCompletion;

		
		internal Parallel() {
		}

		
		public Parallel(Behave.NewAssets.Tree tree) : base(tree) {
		}

		
		/// <summary>
		/// The base constructor has already copied the child subtrees; this copies the two
		/// settings.
		/// </summary>
		public Parallel(Behave.NewAssets.Parallel original, Behave.NewAssets.Tree tree) : base(original, tree) {
			this.m_ComponentCompletion = original.m_ComponentCompletion;
			this.m_ChildCompletion = original.m_ChildCompletion;
		}

		
		/// <summary>
		/// Takes both settings from the older-format component after the base constructor has
		/// converted its children.
		/// </summary>
		public Parallel(Behave.Assets.Parallel original, Dictionary<Behave.Assets.Tree, Behave.NewAssets.Tree> treeMapping, Behave.NewAssets.Tree tree) : base(original, treeMapping, tree) {
			this.m_ComponentCompletion = ComponentCompletionType.All;
			this.m_ComponentCompletion = original.ComponentCompletion;
			this.m_ChildCompletion = original.ChildCompletion;
		}

		
		/// <summary>
		/// How many children must be done before the node returns Success; assigning the current
		/// value does nothing.
		/// </summary>
		public ComponentCompletionType ComponentCompletion {
			get {
				return this.m_ComponentCompletion;
			}
			set {
				if (this.m_ComponentCompletion == value) {
					return;
				}
				this.m_ComponentCompletion = value;
				this.IsDirty = true;
			}
		}

		
		/// <summary>
		/// Which child result counts as done; assigning the current value does nothing.
		/// </summary>
		public ChildCompletionType ChildCompletion {
			get {
				return this.m_ChildCompletion;
			}
			set {
				if (this.m_ChildCompletion == value) {
					return;
				}
				this.m_ChildCompletion = value;
				this.IsDirty = true;
			}
		}

		
		/// <summary>
		/// Help text for the editor, giving the tick order, the failure check before the completion
		/// check, and how the two settings combine.
		/// </summary>
		public override System.String Description {
			get {
				return "Unlike other flow control nodes, the Parallel node can tick multiple of its children when it itself is ticked.\n\n" +
					"The order in which the children are ticked is left to right.\n\n" +
					"When a Parallel component returns non-Running depends entirely on \"Child completion\" and \"Component completion\" settings.\n\n" +
					"The child completion parameter determines how child return values are handled.\n" +
					" - If set to SuccessOrFailure, a child output is marked as \"done\" whenever that child returns success or failure.\n" +
					" - If set to Success, only a return value of Success will result in that child output getting the \"done\" stamp. A return of Failure will result in the Parallel component returning Failure after having ticked all children.\n" +
					" - The Failure setting works the same way - only with a return of Failure being required. It is equivalent to the Success setting with all children nodes set to be inverted.\n\n" +
					"The component completion parameter determines when the Parallel node returns Success.\n" +
					" - If set to One, the Parallel component will return Success at the end of the first tick where one child output has been marked as \"done\".\n" +
					" - If it is set to All, the Parallel component will continue running until all children have been marked as \"done\".\n\n" +
					"Note that the Parallel node checks for failure before it checks for completion. So with component completion set to One and child completion set to Success, if the first child returns Success and the other Failure on the same tick, the Parallel will return Failure.\n\n" +
					"Until the Parallel node can return either Success or Failure, each tick on it will result in Running.";
			}
		}
	}
}
