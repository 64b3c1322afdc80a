namespace Behave.NewAssets
{
	/// <summary>
	/// Which child results mark a Parallel's child as done.
	/// </summary>
	internal enum ChildCompletionType
	{
		Success,
		Failure,
		SuccessOrFailure
	}
}
