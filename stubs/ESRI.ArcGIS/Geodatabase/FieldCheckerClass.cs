// Stand-in for the host GIS framework's field checker (stubs/ESRI.ArcGIS, see README): makes table
// and field names fit the rules of the workspace given. For a folder (dBase) workspace a name starts
// with a letter, holds letters, digits and '_' only and is at most 10 characters long (13 for a
// table); other workspaces allow 64. Names that then repeat get a number at their end.
using System;
using System.Collections.Generic;
using System.Text;

namespace ESRI.ArcGIS.Geodatabase
{
	public class FieldCheckerClass
	{
		public IWorkspace ValidateWorkspace { get; set; }

		private bool IsFolderWorkspace
		{
			get { return ValidateWorkspace == null || System.IO.Directory.Exists(ValidateWorkspace.PathName) && !ValidateWorkspace.PathName.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase); }
		}

		/// <summary>A copy of the fields with valid names; errors lists the fields whose names changed.</summary>
		public void Validate(IFields Fields, out IEnumFieldError Errors, out IFields FixedFields)
		{
			var fixedFields = new FieldsClass();
			var errors = new List<int>();
			var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < Fields.FieldCount; i++)
			{
				var field = (IFieldEdit)Fields.get_Field(i).Clone();
				string name = Unique(Fix(field.Name, IsFolderWorkspace ? 10 : 64), used, IsFolderWorkspace ? 10 : 64);
				if (name != field.Name)
				{
					errors.Add(i);
					field.Name = name;
				}
				fixedFields.AddField(field);
			}
			Errors = new EnumFieldError(errors);
			FixedFields = fixedFields;
		}

		/// <summary>The table name made valid; returns the number of changes (0 when it was valid).</summary>
		public int ValidateTableName(string TableName, out string ValidTableName)
		{
			ValidTableName = Fix(TableName, IsFolderWorkspace ? 13 : 64);
			return ValidTableName == TableName ? 0 : 1;
		}

		private static string Fix(string name, int maxLength)
		{
			var result = new StringBuilder();
			foreach (char c in name ?? "")
				result.Append(char.IsLetterOrDigit(c) && c < 128 || c == '_' ? c : '_');
			if (result.Length == 0 || !char.IsLetter(result[0]))
				result.Insert(0, 'T');
			return result.Length > maxLength ? result.ToString(0, maxLength) : result.ToString();
		}

		private static string Unique(string name, HashSet<string> used, int maxLength)
		{
			string result = name;
			for (int n = 1; !used.Add(result); n++)
			{
				string suffix = "_" + n;
				result = (name.Length + suffix.Length > maxLength ? name.Substring(0, maxLength - suffix.Length) : name) + suffix;
			}
			return result;
		}

		private class EnumFieldError : IEnumFieldError
		{
			private readonly List<int> m_indexes;
			private int m_next;

			internal EnumFieldError(List<int> indexes)
			{
				m_indexes = indexes;
			}

			public IFieldError Next()
			{
				return m_next < m_indexes.Count ? new FieldError { FieldIndex = m_indexes[m_next++] } : null;
			}

			public void Reset()
			{
				m_next = 0;
			}
		}

		private class FieldError : IFieldError
		{
			public int FieldIndex { get; set; }
		}
	}
}
