
using System;
using System.Collections.Generic;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A workspace of the repository.
	/// </summary>
	public class RepositoryWorkspace
	{
		public IDictionary<string, RepositoryProject> Projects
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}
	}
}
