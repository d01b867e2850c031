/*
 * Forwards each of the chart control's eight event callbacks to a matching delegate field, so the
 * event interface can be implemented by one object while handlers are attached per event. Each
 * callback reads its field at call time and does nothing when it is null. The cookie and delegates
 * start empty and are public, so they can be set after construction.
 */
using System.Runtime.InteropServices;

namespace BA9ChartLib
{
	// Client sink class for _IBA9ChartCtrlEvents
	[ClassInterfaceAttribute(ClassInterfaceType.None), 
		TypeLibType(TypeLibTypeFlags.FHidden)]
		public sealed class _IBA9ChartCtrlEvents_SinkHelper : _IBA9ChartCtrlEvents 
	{
		// Cookie value (0 means not assigned)
		public int m_dwCookie;

		// Storage for each event's delegate
		public _IBA9ChartCtrlEvents_OnUserSelectEventHandler 
			m_OnUserSelectDelegate;
		public _IBA9ChartCtrlEvents_OnShowPropertyEventHandler 
			m_OnShowPropertyDelegate;
		public _IBA9ChartCtrlEvents_OnUpdateToolTipEventHandler 
			m_OnUpdateToolTipDelegate;
		public _IBA9ChartCtrlEvents_OnDragBarsEventHandler m_OnDragBarsDelegate;
		public _IBA9ChartCtrlEvents_OnDragBarsCancelEventHandler 
			m_OnDragBarsCancelDelegate;
		public _IBA9ChartCtrlEvents_OnProfileChangeEventHandler 
			m_OnProfileChangeDelegate;
		public _IBA9ChartCtrlEvents_OnMouseLeaveChartEventHandler 
			m_OnMouseLeaveChartDelegate;
		public _IBA9ChartCtrlEvents_OnAxesChangedEventHandler 
			m_OnAxesChangedDelegate;

		/// <summary>
		/// Sets the cookie to 0, the not-assigned value, and leaves every event without a handler
		/// until a delegate is stored.
		/// </summary>
		internal _IBA9ChartCtrlEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnUserSelectDelegate = null;
			m_OnShowPropertyDelegate = null;
			m_OnUpdateToolTipDelegate = null;
			m_OnDragBarsDelegate = null;
			m_OnDragBarsCancelDelegate = null;
			m_OnProfileChangeDelegate = null;
			m_OnMouseLeaveChartDelegate = null;
			m_OnAxesChangedDelegate = null;
		}

#region _IBA9ChartCtrlEvents Members

		public void OnUserSelect() 
		{
			// The null test lets the event fire harmlessly when no handler is attached, and a
			// handler changed at any time is used on the next callback.
			if( m_OnUserSelectDelegate != null )
			{
				m_OnUserSelectDelegate();
			}
		}

		public void OnShowProperty() 
		{
			if( m_OnShowPropertyDelegate != null )
			{
				m_OnShowPropertyDelegate();
			}
		}

		public void OnUpdateToolTip() 
		{
			if( m_OnUpdateToolTipDelegate != null )
			{
				m_OnUpdateToolTipDelegate();
			}
		}

		public void OnDragBars() 
		{
			if( m_OnDragBarsDelegate != null )
			{
				m_OnDragBarsDelegate();
			}
		}

		public void OnDragBarsCancel() 
		{
			if( m_OnDragBarsCancelDelegate != null )
			{
				m_OnDragBarsCancelDelegate();
			}
		}

		public void OnProfileChange() 
		{
			if( m_OnProfileChangeDelegate != null )
			{
				m_OnProfileChangeDelegate();
			}
		}

		public void OnMouseLeaveChart() 
		{
			if( m_OnMouseLeaveChartDelegate != null )
			{
				m_OnMouseLeaveChartDelegate();
			}
		}

		public void OnAxesChanged() 
		{
			if( m_OnAxesChangedDelegate != null )
			{
				// Like the other callbacks, this takes and passes no arguments, so a handler
				// learns only that the event fired.
				m_OnAxesChangedDelegate();
			}
		}

#endregion
	}
}
