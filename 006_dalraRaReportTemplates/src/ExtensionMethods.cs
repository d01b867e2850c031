/*
 * Small helpers for report queries, lists and types. They list and rename the tables a query
 * refers to, add many items to any IList, detect Nullable<T>, and map a report DataType to its BDS
 * variable type.
 */
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using System;
using System.Collections.Generic;

namespace dalraRa.ReportTemplates
{
	public static class ExtensionMethods
	{
		/// <summary>
		/// A null query yields nothing; otherwise the main table comes first, then each join's
		/// table in order, with repeats kept.
		/// </summary>
		public static IEnumerable<string> GetTables(this ReportDataQuery query)
		{
			if (query == null)
			{
				yield break;
			}
			yield return query.Table;
			foreach (var join in query.Joins)
			{
				yield return join.Table;
			}
		}

		public static void UpdateTables(this ReportDataQuery query, Func<string, string> updater)
		{
			// Each array is rewritten in place and then assigned back, so the query's setters
			// receive the updated values.
			var tablesArray = ((IReferenceTables)query).Tables;
			for (int i = 0; i < tablesArray.Length; i++)
			{
				tablesArray[i] = updater(tablesArray[i]);
			}
			((IReferenceTables)query).Tables = tablesArray;
			var fieldsArray = ((IReferenceFields)query).Fields;
			for (int i = 0; i < fieldsArray.Length; i++)
			{
				// Each reference is read out, given its updated table and written back into the
				// array.
				var fr = fieldsArray[i];
				fr.Table = updater(fr.Table);
				fieldsArray[i] = fr;
			}
			((IReferenceFields)query).Fields = fieldsArray;
		}

		public static void AddRange<T>(this IList<T> list, IEnumerable<T> collection)
		{
			foreach (var item in collection)
			{
				list.Add(item);
			}
		}

		static readonly Type nullableType = typeof(Nullable<>);

		public static bool IsNullable(this Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == nullableType;
		}

		public static BDSVariableType BDSType(this DataType dataType)
		{
			switch (dataType)
			{
				case DataType.Text:
					return BDSVariableType.Text;
				case DataType.Numeric:
					return BDSVariableType.Numeric;
				case DataType.Date:
					return BDSVariableType.Date;
				// Any other DataType throws InvalidCastException.
				default:
					throw new InvalidCastException();
			}
		}
	}
}
