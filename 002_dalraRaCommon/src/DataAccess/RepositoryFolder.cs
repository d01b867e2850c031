
using System;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A folder of a repository project.
	/// </summary>
	public class RepositoryFolder
	{
		/// <summary>The name, or the name with a number, that no item of the folder has.</summary>
		public string GetUnusedItemName(string name)
		{
			throw new NotImplementedException("The report repository comes with the report builders.");
		}
	}
}
