/*
 * Holds an ordered list of report builders for a stitched report. Add accepts only CRReportBuilder
 * instances and throws BAException for anything else. CreateItem returns a fresh builder without
 * adding it, so callers must pass that builder to Add.
 */
using System;
using System.Runtime.InteropServices;

using System.Collections;

using BAInterfaces;
using dalraRa.Common;


namespace dalraRa.ReportingRuntime
{
	[Guid("AF4C30ED-A052-4093-8BF9-45449CF42D74")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CRReportBuilders : IReportBuilders
	{
		ArrayList m_builders = new ArrayList();
		
		public CRReportBuilders()
		{
		}

		#region IReportBuilders Members

		public void Add(IReportBuilder builder)
		{
			if ((builder is CRReportBuilder) == false)
				throw new BAException("Wrong builder object type.");
			m_builders.Add(builder);
		}

		public int Count
		{
			get{ return m_builders.Count; }
		}

		public IReportBuilder CreateItem()
		{
			IReportBuilder retVal = new CRReportBuilder();
			return retVal;
		}

		public void Remove(int idx)
		{
			m_builders.RemoveAt(idx);
		}

		public void RemoveAll()
		{
			m_builders.Clear();
		}

		public IReportBuilder this[int idx]
		{
			// An index out of range throws from the ArrayList.
			get{ return m_builders[idx] as IReportBuilder; }
		}

		#endregion
	}
}
