// Stand-in for the host GIS framework's geoprocessing message list (stubs/ESRI.ArcGIS, see README).
using System.Collections.Generic;

namespace ESRI.ArcGIS.Geodatabase
{
	public class GPMessagesClass : IGPMessages
	{
		private readonly List<IGPMessage> m_messages = new List<IGPMessage>();

		public int Count { get { return m_messages.Count; } }

		public IGPMessage GetMessage(int Index)
		{
			return m_messages[Index];
		}

		public void Replace(int Index, IGPMessage pMessage)
		{
			while (m_messages.Count <= Index)
				m_messages.Add(new GPMessageClass());
			m_messages[Index] = pMessage;
		}

		public void Add(IGPMessage pMessage)
		{
			m_messages.Add(pMessage);
		}

		public void AddMessage(string Message)
		{
			Add(new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeInformative, Description = Message });
		}

		public void AddWarning(string Message)
		{
			Add(new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeWarning, Description = Message });
		}

		public void AddError(int errCode, string Message)
		{
			Add(new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, ErrorCode = errCode, Description = Message });
		}

		public void Clear()
		{
			m_messages.Clear();
		}

		/// <summary>True when one of the messages is an error.</summary>
		public bool MaxSeverity { get { return m_messages.Exists(m => m.IsError()); } }
	}
}
