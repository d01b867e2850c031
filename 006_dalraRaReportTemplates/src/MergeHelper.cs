/*
 * Prepares an undoable drag-and-drop merge of report sections from one template into another. The
 * static Merge extracts the dragged sections as a subset template, validates it, and builds a
 * merged metadata clone of the target's. It then renames variable, calculator and field references
 * in the subset to match the merge, and decides for each subset query whether it reuses, joins
 * onto or is added beside a target query. It also retargets sections, extends group-by lists,
 * scales widths and adjusts header types, recording every change in fields. DoMerge applies these
 * recorded changes to the target, and UndoMerge reverses them in the opposite order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportTemplates
{
	public class MergeHelper : IMerge
	{
		private ReportTemplateEx source;
		private ReportTemplateEx target;
		private int dropIndex;

		/// <summary>
		/// The unchanged target metadata is kept for UndoMerge, while the merged clone is what
		/// DoMerge installs.
		/// </summary>
		private FusionReportMeta oldTargetMeta;
		private FusionReportMeta newTargetMeta;
		/// <summary>
		/// Subset queries that DoMerge appends to the target; UndoMerge removes exactly this many
		/// from the end of the target's query list.
		/// </summary>
		private List<ReportDataQuery> addedQueries;
		/// <summary>
		/// Keyed by the query's index in the target's query list, so DoMerge and UndoMerge can swap
		/// the query in place.
		/// </summary>
		private SortedList<int, ReportDataQueryChange> changedQueries;
		/// <summary>
		/// Each entry pairs a target query with a join to add to it in DoMerge and to remove from
		/// it in UndoMerge.
		/// </summary>
		private List<KeyValuePair<ReportDataQuery, DataJoin>> addedJoins;

		private Section[] sourceSections;

		public static IMerge Merge(ReportTemplateEx sourceReportTemplate,
			Section[] draggedSections, ReportTemplateEx targetReportTemplate, int dropIndex,
			Func<ReportTemplateEx, bool> validate, ReportEditorConnection connection)
		{
			// The extracted subset is the template that gets renamed and retargeted; if the
			// validation callback rejects it, null is returned and nothing is merged.
			var src = sourceReportTemplate.ExtractSubset(draggedSections, null, connection.GetBdsService());
			if (!validate(src))
			{
				return null;
			}

			// The constructor takes the target first and the subset second.
			var merger = new MergeHelper(targetReportTemplate, src, dropIndex);
			merger.Merge(sourceReportTemplate);
			return merger;
		}

		private MergeHelper(ReportTemplateEx target, ReportTemplateEx source, int dropIndex)
		{
			this.target = target;
			this.source = source;
			this.dropIndex = dropIndex;
		}

		public void Merge(ReportTemplateEx wholeSource)
		{
			var srcMeta = source.Meta;
			var srcCalculators = srcMeta.Calculators;

			this.oldTargetMeta = this.target.Meta;
			this.newTargetMeta = oldTargetMeta.Clone();
			// MergeWith reports renames per merged property, and the lookups below read those
			// renames by property name.
			var result = newTargetMeta.MergeWith(srcMeta);

			MergeResult varResult;
			if (result.Children.TryGetValue(FusionReportMeta.VariablesProperty.Name, out varResult))
			{
				// Variable references in the subset are pointed at the names the variables got in
				// the merged metadata.
				foreach (var item in TreeHelper.GetChildrenRecursively<ReportVariableReference>(source))
				{
					string newName;
					if (varResult.RenamingMap.TryGetValue(item.VariableName, out newName))
					{
						item.VariableName = newName;
					}
				}
			}

			MergeResult calcResult;
			if (result.Children.TryGetValue(FusionReportMeta.CalculatorsProperty.Name, out calcResult))
			{
				// A field reference's table is a calculator name, so the calculator is renamed
				// first and its inner results are then searched for a field rename; for example,
				// Demo.Pop becomes Demo_2.Pop_2 when both were renamed.
				TreeHelper.UpdateFields(source,
					(FieldReference r) =>
					{
						string newCalcName;
						if (!calcResult.RenamingMap.TryGetValue(r.Table, out newCalcName))
						{
							newCalcName = r.Table;
						}
						MergeResult calc;
						if (calcResult.Children.TryGetValue(newCalcName, out calc))
						{
							foreach (var innerCalc in calc.Children.Values)
							{
								string newName;
								if (innerCalc.RenamingMap.TryGetValue(r.Name, out newName))
								{
									return new FieldReference(newCalcName, newName);
								}
							}
						}
						return new FieldReference(newCalcName, r.Name);
					});

				// Query tables are calculator names as well, so they follow the same calculator
				// renames.
				foreach (var ds in source.Queries)
				{
					ds.UpdateTables(
						oldTable =>
						{
							string newTable;
							return calcResult.RenamingMap.TryGetValue(oldTable, out newTable) ? newTable : oldTable;
						});
				}
			}

			addedQueries = new List<ReportDataQuery>(2);
			changedQueries = new SortedList<int, ReportDataQueryChange>(2);
			addedJoins = new List<KeyValuePair<ReportDataQuery, DataJoin>>();

			// Concat is lazy, so each later enumeration of queries also sees the queries added to
			// addedQueries further down the loop.
			IEnumerable<ReportDataQuery> queries = target.Queries.Concat(this.addedQueries);
			var renameDataSource = new Dictionary<string, string>(StringComparer.Ordinal);
			Dictionary<string, ReportDataQuery> queryMap = target.Queries.ToDictionary(ds => ds.Name, StringComparer.Ordinal);
			var targetCalculators = newTargetMeta.Calculators;
			foreach (var srcDataSource in source.Queries)
			{
				bool isMain;
				// On a main-table match the source query maps onto the target query and gains its
				// missing joins; when the table only appears in a target join, the source query is
				// neither mapped nor added.
				var targetDataSource = FindTable(queries, srcDataSource.Table, out isMain);
				if (targetDataSource != null)
				{
					if (isMain)
					{
						renameDataSource[srcDataSource.Name] = targetDataSource.Name;
						var srcJoins = srcDataSource.Joins.Where(sourceJoin => !targetDataSource.Joins.Any(j => (j.Table == sourceJoin.Table)));
						// Joins appended past this count are the new ones and are recorded so they
						// can be re-applied and undone.
						var joinCount = targetDataSource.Joins.Count;
						targetDataSource.Joins.AddRange(srcJoins);
						for (int i = joinCount; i < targetDataSource.Joins.Count; i++)
						{
							addedJoins.Add(new KeyValuePair<ReportDataQuery, DataJoin>(targetDataSource, targetDataSource.Joins[i]));
						}
					}
				}
				else
				{
					// No target query uses this table, so the subset's calculator, now present in
					// the merged metadata, is tried as a join onto each query's calculator in
					// turn.
					var srcCalc = targetCalculators[srcDataSource.Table];
					DataJoin join = null;
					targetDataSource = queries.FirstOrDefault(ds => srcCalc.TryJoin(targetCalculators[ds.Table], true, out join));
					if (targetDataSource != null)
					{
						renameDataSource[srcDataSource.Name] = targetDataSource.Name;
						targetDataSource.Joins.Add(join);
						addedJoins.Add(new KeyValuePair<ReportDataQuery, DataJoin>(targetDataSource, join));
					}
					else
					{
						// The subset query becomes a new target query and is renamed only when its
						// name is already taken.
						var newName = MetaElement.ValidateName(srcDataSource.Name, name => !queryMap.ContainsKey(name));
						addedQueries.Add(srcDataSource);
						if (srcDataSource.Name != newName)
						{
							renameDataSource[srcDataSource.Name] = newName;
							srcDataSource.Name = newName;
						}
						queryMap.Add(newName, srcDataSource);
					}
				}
			}

			// The sections are detached from the subset so that DoMerge can insert them into the
			// target.
			this.sourceSections = source.Sections.ToArray();
			source.Sections.Clear();
			// Loop over the Sections so that we can update them
			foreach (var item in sourceSections)
			{
				var oldQueryName = item.Query;
				string newQueryName;
				ReportDataQuery newDataSource = null;
				var oldDataSource = wholeSource.Queries.FirstOrDefault(q => q.Name == oldQueryName);
				// The query is chosen in this order: a recorded rename, then a join from the
				// original calculator, and then the first query when the name is unknown in the
				// target.
				if (renameDataSource.TryGetValue(oldQueryName, out newQueryName))
				{
					item.Query = newQueryName;
				}
				else if (oldDataSource != null)
				{
					DataJoin join;
					var calc = wholeSource.Meta.Calculators[oldDataSource.Table];
					newDataSource = queries.FirstOrDefault(q => calc.TryJoin(targetCalculators[q.Table], false, out join));
					if (newDataSource != null)
					{
						item.Query = newDataSource.Name;
					}
					else if (!queryMap.ContainsKey(oldQueryName))
					{
						item.Query = queries.First().Name;
					}
				}

				// A detail section's level needs at least that many group-by entries on its query.
				// For example, with level 3 and one target group, source groups [1] and [2] are
				// appended to the clone.
				if (item.Type == SectionType.Detail && oldDataSource != null)
				{
					if (newDataSource == null)
					{
						newDataSource = queryMap[item.Query];
					}

					var index = item.Level;
					if (index > newDataSource.GroupBy.Count)
					{
						var order = this.target.Queries.IndexOf(newDataSource);
						ReportDataQueryChange queryChange;
						// One change per target query is reused across sections, so several
						// sections accumulate their groups on the same clone.
						var isNewChange = !changedQueries.TryGetValue(order, out queryChange);
						if (isNewChange)
						{
							queryChange = new ReportDataQueryChange(
								newDataSource, newDataSource.Clone());
						}
						while (index > queryChange.NewQuery.GroupBy.Count)
						{
							queryChange.NewQuery.GroupBy.Add(oldDataSource.GroupBy[queryChange.NewQuery.GroupBy.Count]);
						}
						if (isNewChange)
						{
							changedQueries.Add(order, queryChange);
						}
					}
				}
			}

			// The joins were attached temporarily so that the lookups above could see them, and
			// removing them leaves the target untouched until DoMerge.
			foreach (var pair in addedJoins)
			{
				pair.Key.Joins.Remove(pair.Value);
			}

			// Horizontal positions scale by target width over subset width. The double cast keeps
			// the division fractional, so widths of 800 and 400 give a ratio of 2.
			ChangeWidth(sourceSections, (double)target.Width / source.Width);

			UpdateSectionTypes(queryMap);
		}

		/// <summary>
		/// Each inserted section is compared with the section before it, starting from the target
		/// section just above the drop point. A header that follows a non-header becomes a footer,
		/// and at drop index 0 nothing changes.
		/// </summary>
		private void UpdateSectionTypes(Dictionary<string, ReportDataQuery> dataSources)
		{
			if (dropIndex == 0)
			{
				return;
			}
			var target = this.target.Sections[dropIndex - 1];
			foreach (var item in sourceSections)
			{
				var sourceType = item.Type;
				var targetType = target.Type;
				var level = target.Level;
				if (sourceType == SectionType.Header && targetType != SectionType.Header)
				{
					item.Type = SectionType.Footer;
				}
				target = item;
			}
		}

		/// <summary>
		/// Queries are checked in order, each query's main table before its joins, and the first
		/// hit is returned; isMainTable tells which kind of match it was.
		/// </summary>
		private static ReportDataQuery FindTable(
			IEnumerable<ReportDataQuery> queries, string table, out bool isMainTable)
		{
			foreach (var ds in queries)
			{
				if (ds.Table == table)
				{
					isMainTable = true;
					return ds;
				}
				foreach (var join in ds.Joins)
				{
					if (join.Table == table)
					{
						isMainTable = false;
						return ds;
					}
				}
			}
			isMainTable = false;
			return null;
		}

		private struct ReportDataQueryChange
		{
			public ReportDataQueryChange(ReportDataQuery oldQuery, ReportDataQuery newQuery) : this()
			{
				OldQuery = oldQuery;
				NewQuery = newQuery;
			}

			public ReportDataQuery OldQuery { get; set; }

			public ReportDataQuery NewQuery { get; set; }
		}

		/// <summary>
		/// Sections are inserted in reverse at the same index so they end up in their original
		/// order, and changed queries are replaced by index before new ones are appended.
		/// </summary>
		public void DoMerge(object[] dummy)
		{
			var list = target.Sections;
			for (int i = sourceSections.Length - 1; i >= 0; i--)
			{
				// ReSharper disable once PossibleNullReferenceException
				list.Insert(dropIndex, sourceSections[i]);
			}
			target.Meta = this.newTargetMeta;
			foreach (var item in changedQueries)
			{
				target.Queries[item.Key] = item.Value.NewQuery;
			}
			target.Queries.AddRange(this.addedQueries);
			foreach (var pair in addedJoins)
			{
				pair.Key.Joins.Add(pair.Value);
			}
		}

		/// <summary>
		/// The steps run in the reverse order of DoMerge. This relies on the added queries still
		/// being the last ones and on the sections being removed by reference.
		/// </summary>
		public void UndoMerge(object[] dummy)
		{
			for (int i = 0; i < addedQueries.Count; i++)
			{
				target.Queries.RemoveAt(target.Queries.Count - 1);
			}
			foreach (var item in changedQueries)
			{
				target.Queries[item.Key] = item.Value.OldQuery;
			}
			target.Meta = this.oldTargetMeta;
			for (int i = addedJoins.Count - 1; i >= 0; i--)
			{
				addedJoins[i].Key.Joins.Remove(addedJoins[i].Value);
			}
			var list = target.Sections;
			foreach (var item in sourceSections)
			{
				// ReSharper disable once PossibleNullReferenceException
				list.Remove(item);
			}
		}

		/// <summary>
		/// Appends an increasing suffix until the name is free. For example, if Q and Q_2 are
		/// taken, the result is Q_3.
		/// </summary>
		private static string ValidateName<T>(string baseName, IDictionary<string, T> items)
		{
			var name = baseName;
			var n = 2;
			while (items.ContainsKey(name))
			{
				name = baseName + "_" + n++;
			}
			return name;
		}

		/// <summary>
		/// The int casts truncate toward zero, so a Left of 25 with a ratio of 1.5 becomes 37. Only
		/// left edges and table column widths are scaled.
		/// </summary>
		public static void ChangeWidth(IEnumerable<Section> sections, double ratio)
		{
			foreach (var section in sections)
			{
				foreach (var element in section.Objects)
				{
					element.Left = (int) (element.Left*ratio);
				}
				var table = section.Table;
				if (table != null)
				{
					table.Left = (int) (table.Left*ratio);
					foreach (var column in table.Columns)
					{
						column.Width = (int) (column.Width*ratio);
					}
				}
			}
		}
	}
}
