namespace Behave.Assets
{
	/// <summary>
	/// An old-format component with a control connection besides its output.
	/// </summary>
	internal abstract class DecoratorComponent : OutputComponent
	{
		public Connection Control;
	}
}
