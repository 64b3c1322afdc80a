using System.Collections.Generic;

namespace Behave.Assets
{
	/// <summary>
	/// A named group of old-format trees.
	/// </summary>
	internal class Collection
	{
		public string Name;
		public List<Tree> Trees = new List<Tree>();
	}
}
