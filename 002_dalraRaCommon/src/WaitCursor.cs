
using System;
using System.Windows.Forms;

namespace dalraRa.Common
{
	/// <summary>
	/// Shows the wait cursor until it is disposed. Without a window of the application (as here)
	/// there is no cursor to change and it does nothing.
	/// </summary>
	public class WaitCursor : IDisposable
	{
		private readonly Cursor m_previous;
		private readonly bool m_changed;

		public WaitCursor()
		{
			if (Application.OpenForms.Count > 0)
			{
				m_previous = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_changed = true;
			}
		}

		public void Dispose()
		{
			if (m_changed)
			{
				Cursor.Current = m_previous;
			}
		}
	}
}
