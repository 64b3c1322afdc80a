namespace Behave.Assets
{
	/// <summary>
	/// An old-format decorator with its name and parameters.
	/// </summary>
	internal class Decorator : OutputComponent
	{
		public string Name;
		public string StringParameter;
		public float FloatParameter;
	}
}
