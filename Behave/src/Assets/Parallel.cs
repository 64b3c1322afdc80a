namespace Behave.Assets
{
	/// <summary>
	/// An old-format parallel with its completion settings.
	/// </summary>
	internal class Parallel : OutputComponent
	{
		public Behave.NewAssets.ComponentCompletionType ComponentCompletion = Behave.NewAssets.ComponentCompletionType.All;
		public Behave.NewAssets.ChildCompletionType ChildCompletion;
	}
}
