/*
 * Runs the territory-design event providers against a FakeConnectionPoint. Each test subscribes
 * through the provider's event interface, then calls the advised sinks as the event source would
 * and checks what the handlers received or returned. Each test also checks that Dispose unadvises
 * every sink. The engine test further shows that answers flow back to the source, both as a return
 * value and through a ref argument.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using Interop.TerritoryDesign;
using Xunit;

namespace dalraRa.Tests.ComEvents
{
	public class TerritoryEventsTests
	{
		[Fact]
		public void LayerVisibilityReachesTheSubscribedHandler()
		{
			// The IID the provider looks up, as its bytes in ILayerEvents_EventProvider.cs spell it.
			var source = new FakeConnectionPoint(new Guid("BDA426B2-A692-11D2-A300-080009B6F22B"));
			var provider = new ILayerEvents_EventProvider(source);
			bool? visible = null;

			((ILayerEvents_Event)provider).VisibilityChanged += state => visible = state;
			source.Fire<ESRI.ArcGIS.Carto.ILayerEvents>(sink => sink.VisibilityChanged(false));

			Assert.False(visible);
			provider.Dispose();
			Assert.Empty(source.Sinks);
		}

		[Fact]
		public void EngineCallbacksHandTheHandlersAnswersBackToTheEngine()
		{
			var source = new FakeConnectionPoint(typeof(ITDEngineEvents).GUID);
			var provider = new ITDEngineEvents_EventProvider(source);
			ITDEngineEvents_Event events = provider;
			events.GetTerritoryNetworkIndexPath += (layer, oldPath) => oldPath + ".moved";
			events.OnImportChargeableData += (string variables, int records, object data, ref bool cancel) => cancel = records > 100;

			string path = null;
			bool cancelSmall = false, cancelLarge = false;
			// Fire calls every advised sink, so the ?? keeps an answer already given when a later
			// sink returns null instead of overwriting it.
			source.Fire<ITDEngineEvents>(sink => path = sink.GetTerritoryNetworkIndexPath(null, "index") ?? path);
			// The handler sets cancel only for more than 100 records, so 10 leaves cancelSmall
			// false and 500 sets cancelLarge true, which proves the ref value reaches the caller.
			source.Fire<ITDEngineEvents>(sink => sink.OnImportChargeableData("POP", 10, null, ref cancelSmall));
			source.Fire<ITDEngineEvents>(sink => sink.OnImportChargeableData("POP", 500, null, ref cancelLarge));

			Assert.Equal("index.moved", path);
			Assert.False(cancelSmall);
			Assert.True(cancelLarge);
			provider.Dispose();
			Assert.Empty(source.Sinks);
		}

		[Fact]
		public void TerritoryEditsReachTheSubscribedHandler()
		{
			var source = new FakeConnectionPoint(typeof(ITDEditTerritoriesEvents).GUID);
			var provider = new ITDEditTerritoriesEvents_EventProvider(source);
			int renamedLevel = -1;

			((ITDEditTerritoriesEvents_Event)provider).LevelNameChanged += (layer, level) => renamedLevel = level;
			// LevelAdded has no handler, so renamedLevel stays -1 until LevelNameChanged hands
			// over level 2.
			source.Fire<ITDEditTerritoriesEvents>(sink => sink.LevelAdded(null, 1));
			source.Fire<ITDEditTerritoriesEvents>(sink => sink.LevelNameChanged(null, 2));

			Assert.Equal(2, renamedLevel);
			provider.Dispose();
			Assert.Empty(source.Sinks);
		}

		[Fact]
		public void LevelFieldChangesReachTheSubscribedHandlers()
		{
			var source = new FakeConnectionPoint(typeof(ITDLevelFieldsEvents).GUID);
			var provider = new ITDLevelFieldsEvents_EventProvider(source);
			ITDLevelFieldsEvents_Event events = provider;
			string added = null, removed = null;

			events.FieldAdded += (layer, level, field, summarization) => added = field;
			events.FieldRemoved += (layer, level, field, alias, summarization) => removed = field + "/" + alias;
			source.Fire<ITDLevelFieldsEvents>(sink => sink.FieldAdded(null, 0, "POP", default(ETDSummarizations)));
			source.Fire<ITDLevelFieldsEvents>(sink => sink.FieldRemoved(null, 0, "HH", "Households", default(ETDSummarizations)));

			Assert.Equal("POP", added);
			Assert.Equal("HH/Households", removed);
			provider.Dispose();
			Assert.Empty(source.Sinks);
		}
	}
}
