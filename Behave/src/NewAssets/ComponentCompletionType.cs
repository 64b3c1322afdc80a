namespace Behave.NewAssets
{
	/// <summary>
	/// When a Parallel succeeds: once one child is done, or once all are. The values match the wire
	/// numbers, so neither is the default that goes unwritten.
	/// </summary>
	internal enum ComponentCompletionType
	{
		One = 1,
		All = 2
	}
}
