using System.Collections.Generic;

namespace Behave.Assets
{
	/// <summary>
	/// An old-format library: trees grouped in collections, and agent blueprints.
	/// </summary>
	internal class Library
	{
		public List<Collection> Collections = new List<Collection>();
		public List<AgentBlueprint> AgentBlueprints = new List<AgentBlueprint>();
	}
}
