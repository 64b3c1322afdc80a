using System.Collections.Generic;

namespace Behave.Assets
{
	/// <summary>
	/// An old-format component with outputs.
	/// </summary>
	internal abstract class OutputComponent : Component
	{
		public List<Connection> Output = new List<Connection>();
	}
}
