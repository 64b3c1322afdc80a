namespace Behave.Assets
{
	/// <summary>
	/// Base of the old-format tree nodes.
	/// </summary>
	internal abstract class Component
	{
	}
}
