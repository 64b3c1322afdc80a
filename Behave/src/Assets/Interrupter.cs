namespace Behave.Assets
{
	/// <summary>
	/// An old-format interrupter.
	/// </summary>
	internal class Interrupter : DecoratorComponent
	{
	}
}
