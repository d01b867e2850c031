using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace dalraRa.Tests.ComEvents
{
	/// <summary>
	/// The connection point of an event source as an event provider sees it: it hands itself out
	/// only for the source interface it was made for, keeps the advised sinks by cookie, and calls
	/// every sink when the source fires.
	/// </summary>
	internal sealed class FakeConnectionPoint : IConnectionPointContainer, IConnectionPoint
	{
		private readonly Guid iid;
		private int lastCookie;

		public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();

		public FakeConnectionPoint(Guid iid)
		{
			this.iid = iid;
		}

		public void Fire<TSink>(Action<TSink> call)
		{
			foreach (object sink in Sinks.Values.ToList())
				call((TSink)sink);
		}

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != iid)
				throw new ArgumentException("no connection point for " + riid);
			ppCP = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++lastCookie;
			Sinks.Add(pdwCookie, pUnkSink);
		}

		public void Unadvise(int dwCookie)
		{
			if (!Sinks.Remove(dwCookie))
				throw new ArgumentException("unknown cookie " + dwCookie);
		}

		public void GetConnectionInterface(out Guid pIID) => pIID = iid;

		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => ppCPC = this;

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

		public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();
	}
}
