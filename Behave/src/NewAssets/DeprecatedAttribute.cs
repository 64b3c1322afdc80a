using System;

namespace Behave.NewAssets
{
	/// <summary>
	/// Marks a component type that is kept for loading older libraries and should not be used in
	/// new trees.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal class DeprecatedAttribute : Attribute
	{
	}
}
