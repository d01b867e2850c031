/*
 * Checks small helpers of dalraRa.Shared: finding the fields that VB and Python scripts use, a
 * variable collection keyed without regard to case whose notifications can be held back, a cache
 * that creates each item once, and naming of data-collection variables.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using dalraRa.Shared;
using Xunit;

namespace dalraRa.Tests.Shared
{
	public class SharedHelpersTests
	{
		[Fact]
		public void ScriptHelperFindsTheFieldsThatVbAndPythonScriptsUse()
		{
			string vb = "Result = [POP] / GetValue(\"HH\") + [POP]";
			string python = "result = !POP! / getValue(\"HH\")";

			// [POP] appears twice in the VB script but is listed once, in order of first use.
			Assert.Equal(new[] { "POP", "HH" }, ScriptHelper.GetUsedFields(vb, ScriptLanguage.VB));
			Assert.Equal("POP,HH", ScriptHelper.GetUsedFieldsAsString(python, ScriptLanguage.Python));
			// A null script gives an empty list rather than throwing.
			Assert.Empty(ScriptHelper.GetUsedFields(null, ScriptLanguage.Python));
		}

		[Fact]
		public void VariableCollectionIsKeyedIgnoringCaseAndFollowsRenames()
		{
			var variables = new BDSVariableCollection();
			variables.Add(new BDSVariable { Name = "TOTPOP" });
			variables.Add(new BDSVariable { Name = "TOTHH" });

			// Replacing the item drops the TOTPOP key; RemoveAt then drops POP2020, leaving only
			// TOTHH keyed.
			variables[0] = new BDSVariable { Name = "POP2020" };
			variables.RemoveAt(0);

			Assert.False(variables.Contains("totpop"));
			Assert.False(variables.Contains("POP2020"));
			// The interface indexer finds the remaining item by a lower-case key.
			Assert.Same(variables[0], ((IBDSVariables)variables)["tothh"]);
		}

		[Fact]
		public void VariableCollectionHoldsBackNotificationsDuringAnUpdate()
		{
			var variables = new BDSVariableCollection();
			var actions = new List<NotifyCollectionChangedAction>();
			variables.CollectionChanged += (s, e) => actions.Add(e.Action);

			using (variables.Update())
			{
				variables.Add(new BDSVariable { Name = "A" });
				variables.Add(new BDSVariable { Name = "B" });
				Assert.Empty(actions);
				// Keys are updated at once during an update; only the events are held back.
				Assert.True(variables.Contains("b"));
			}

			// Disposing the update raises one Add per item.
			Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add }, actions.ToArray());
		}

		[Fact]
		public void CacheCreatesEachItemOnce()
		{
			int created = 0;
			var cache = new Cache<string, string>(key => { created++; return key.ToUpper(); });

			Assert.Equal("A", cache["a"]);
			Assert.Equal("A", cache["a"]);
			Assert.Equal(1, created);
		}

		[Fact]
		public void DataCollectionVariablesAreNamedByTheirCollection()
		{
			var standard = new DataCollectionVariable { Name = "POP", DataCollection = new DataCollectionInfo { ID = "Key", Type = DataCollectionType.Standard } };
			var custom = new DataCollectionVariable { Name = "POP", Alias = "People", DataCollection = new DataCollectionInfo { ID = "Key", Type = DataCollectionType.Own } };

			// A variable of a Standard collection keeps its bare name.
			Assert.Equal("POP", standard.GetFullName());
			var variable = custom.ToBDSVariable();
			// A variable of an Own collection is prefixed with the collection's ID, and its alias
			// carries over.
			Assert.Equal("Key.POP", variable.Name);
			Assert.Equal("People", variable.Alias);
		}
	}
}
