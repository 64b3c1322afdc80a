namespace Behave.NewAssets
{
	/// <summary>
	/// Names the payload a MessageContainer carries.
	/// </summary>
	public enum MessageType
	{
		BroadcastAvailable,
		InitialStateEnd,
		AddAgent,
		AddTree,
		AddAgentTrees,
		UpdateTree,
		SetTreePlugged,
		TickTree,
		ResetTree,
		AddOverride,
		RemoveOverride,
		UpdateOverride,
		RemoveTree,
		RemoveAgent,
		AddBreakPoint,
		RemoveBreakPoint,
		UpdateBreakPoint
	}
}
