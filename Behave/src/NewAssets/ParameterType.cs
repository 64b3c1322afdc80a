namespace Behave.NewAssets
{
	/// <summary>
	/// Where a parameter's value is stored: the component context, or an action's string or float
	/// parameter.
	/// </summary>
	internal enum ParameterType
	{
		Context,
		String,
		Float
	}
}
