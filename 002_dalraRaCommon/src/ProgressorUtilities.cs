
using ESRI.ArcGIS.esriSystem;

namespace dalraRa.Common
{
	/// <summary>
	/// Progress of long operations on the host's cancel tracker. A phase maps its own range onto a
	/// part of its parent's range, so nested operations move one progress bar. Every method accepts
	/// a null tracker and then does nothing (or reports "not cancelled").
	/// </summary>
	public static class ProgressorUtilities
	{
		/// <summary>Sets the range of the operation's steps.</summary>
		public static void SetRange(ITrackCancel trackCancel, int min, int max)
		{
			var phase = trackCancel as Phase;
			if (phase != null)
			{
				phase.SetRange(min, max);
				return;
			}
			var progressor = GetProgressor(trackCancel);
			if (progressor != null)
			{
				progressor.MinRange = min;
				progressor.MaxRange = max;
				progressor.Position = min;
			}
		}

		/// <summary>Moves the progress one step on.</summary>
		public static void DoStep(ITrackCancel trackCancel)
		{
			var phase = trackCancel as Phase;
			if (phase != null)
			{
				phase.Step();
				return;
			}
			var progressor = GetProgressor(trackCancel);
			if (progressor != null && progressor.Position < progressor.MaxRange)
			{
				progressor.Step();
			}
		}

		/// <summary>Moves the progress one step on; throws OperationCanceledException when the user cancelled.</summary>
		public static void DoStepWithCheckCancel(ITrackCancel trackCancel)
		{
			DoStep(trackCancel);
			CheckCancel(trackCancel);
		}

		/// <summary>Throws OperationCanceledException when the user cancelled.</summary>
		public static void CheckCancel(ITrackCancel trackCancel)
		{
			if (trackCancel != null && !trackCancel.Continue())
			{
				throw new System.OperationCanceledException();
			}
		}

		/// <summary>Shows the message on the progressor.</summary>
		public static void SetMessage(ITrackCancel trackCancel, string message)
		{
			IProgressor progressor = trackCancel == null ? null : trackCancel.Progressor;
			if (progressor != null)
			{
				progressor.Message = message;
			}
		}

		/// <summary>A tracker for a part of the operation, from..to of its range; null for a null tracker.</summary>
		public static ITrackCancel StartPhase(ITrackCancel trackCancel, int from, int to)
		{
			return trackCancel == null ? null : new Phase(trackCancel, from, to);
		}

		/// <summary>A tracker for a part of the operation that shows the message.</summary>
		public static ITrackCancel StartPhase(ITrackCancel trackCancel, int from, int to, string message)
		{
			SetMessage(trackCancel, message);
			return StartPhase(trackCancel, from, to);
		}

		private static IStepProgressor GetProgressor(ITrackCancel trackCancel)
		{
			return trackCancel == null ? null : trackCancel.Progressor as IStepProgressor;
		}

		/// <summary>
		/// A part of a parent's range: its own steps, min..max, move the parent from..to in proportion.
		/// </summary>
		private class Phase : ITrackCancel
		{
			private readonly ITrackCancel m_parent;
			private readonly int m_from;
			private readonly int m_to;
			private int m_min;
			private int m_max = 100;
			private int m_position;

			internal Phase(ITrackCancel parent, int from, int to)
			{
				m_parent = parent;
				m_from = from;
				m_to = to;
				Report(from);
			}

			public IProgressor Progressor
			{
				get { return m_parent.Progressor; }
				set { m_parent.Progressor = value; }
			}

			public bool Continue()
			{
				return m_parent.Continue();
			}

			public void Cancel()
			{
				m_parent.Cancel();
			}

			internal void SetRange(int min, int max)
			{
				m_min = min;
				m_max = max;
				SetPosition(min);
			}

			internal void Step()
			{
				SetPosition(m_position + 1);
			}

			private void SetPosition(int position)
			{
				m_position = System.Math.Max(m_min, System.Math.Min(m_max, position));
				double share = m_max == m_min ? 1 : (double)(m_position - m_min) / (m_max - m_min);
				Report(m_from + (int)((m_to - m_from) * share));
			}

			private void Report(int parentPosition)
			{
				var phase = m_parent as Phase;
				if (phase != null)
				{
					phase.SetPosition(parentPosition);
					return;
				}
				var progressor = GetProgressor(m_parent);
				if (progressor != null)
				{
					progressor.Position = parentPosition;
				}
			}
		}
	}
}
