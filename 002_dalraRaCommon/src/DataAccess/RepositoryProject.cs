
using System;
using System.Collections.Generic;

namespace dalraRa.Common.DataAccess
{
	/// <summary>
	/// A project of the repository.
	/// </summary>
	public class RepositoryProject
	{
		public IDictionary<string, RepositoryFolder> Folders
		{
			get { throw new NotImplementedException("The report repository comes with the report builders."); }
		}
	}
}
