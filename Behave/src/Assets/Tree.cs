namespace Behave.Assets
{
	/// <summary>
	/// An old-format tree, reached from the connection to its root.
	/// </summary>
	internal class Tree
	{
		public string Name;
		public Connection BaseConnection;
	}
}
