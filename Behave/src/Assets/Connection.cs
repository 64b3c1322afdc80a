namespace Behave.Assets
{
	/// <summary>
	/// An old-format link to a child component.
	/// </summary>
	internal class Connection
	{
		public Component To;
	}
}
