/*
 * Checks the chart control's COM event wiring. An event provider over a FakeConnectionPoint must
 * route each fired call only to that event's handlers, and unadvise sinks both when handlers are
 * removed and on Dispose. The ActiveX host, in turn, must raise the control's events with itself
 * as the sender.
 */
using System;
using AxBA9ChartLib;
using BA9ChartLib;
using Xunit;

namespace dalraRa.Tests.ComEvents
{
	public class ChartEventsTests
	{
		[Fact]
		public void ChartEventProviderSendsEachEventOnlyToItsOwnHandlersAndUnadvisesThemAll()
		{
			var source = new FakeConnectionPoint(typeof(_IBA9ChartCtrlEvents).GUID);
			var provider = new _IBA9ChartCtrlEvents_EventProvider(source);
			int selected = 0, axesChanged = 0;
			_IBA9ChartCtrlEvents_OnUserSelectEventHandler onSelect = () => selected++;
			_IBA9ChartCtrlEvents_Event events = provider;

			events.OnUserSelect += onSelect;
			events.OnAxesChanged += () => axesChanged++;
			source.Fire<_IBA9ChartCtrlEvents>(sink => sink.OnUserSelect());
			source.Fire<_IBA9ChartCtrlEvents>(sink => sink.OnAxesChanged());
			source.Fire<_IBA9ChartCtrlEvents>(sink => sink.OnAxesChanged());
			events.OnUserSelect -= onSelect;
			source.Fire<_IBA9ChartCtrlEvents>(sink => sink.OnUserSelect());

			Assert.Equal(1, selected);
			Assert.Equal(2, axesChanged);
			// Removing the only OnUserSelect handler dropped its sink, so just the one serving
			// OnAxesChanged is left until Dispose.
			Assert.Single(source.Sinks);
			provider.Dispose();
			Assert.Empty(source.Sinks);
		}

		[Fact]
		public void HostRaisesTheControlsEventsWithItselfAsSender()
		{
			using (var chart = new AxBA9ChartCtrl())
			{
				object sender = null;
				chart.OnProfileChange += (s, e) => sender = s;

				new AxBA9ChartCtrlEventMulticaster(chart).OnProfileChange();

				Assert.Same(chart, sender);
			}
		}
	}
}
