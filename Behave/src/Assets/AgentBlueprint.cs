using System.Collections.Generic;

namespace Behave.Assets
{
	/// <summary>
	/// An old-format agent blueprint.
	/// </summary>
	internal class AgentBlueprint
	{
		public string Name;
		public string BaseClass;
		public List<Tree> SupportedTrees = new List<Tree>();
	}
}
