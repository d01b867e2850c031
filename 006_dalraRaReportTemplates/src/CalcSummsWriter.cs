/*
 * Writes calculated fields as Summarization elements into a CALCSUMMS XML document streamed to the
 * given output. The first Write calls Init, which creates the XmlWriter and writes the fixed
 * header, leaving Summarizations and three ancestor elements open. Each Write then appends one
 * Summarization. Dispose closes those four elements and the writer, so it must be called to get a
 * well-formed file. If Write was never called, Dispose writes nothing and the output stays empty;
 * any Write after Dispose throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using dalraRa.ReportingCoreBase;
using dalraRa.Shared;

namespace dalraRa.ReportTemplates
{
	/// <summary>
	/// Записывает вычисляемые поля из метаданных шаблона отчета в файл CALCSUMMS.XML.
	/// </summary>
	internal class CalcSummsWriter : IDisposable
	{
		/// <summary>
		/// Not owned by this class: Dispose only drops the reference, and the XmlWriter keeps the
		/// default CloseOutput of false, so the stream is left open.
		/// </summary>
		private Stream output;
		private XmlWriter writer;
		private bool disposed;
		/// <summary>
		/// Both escape tables are built on first use and map one character to its replacement text.
		/// </summary>
		private IDictionary<char, string> scriptEscapes;
		private IDictionary<char, string> attrEscapes;
		/// <summary>
		/// Set by Init and reused for the hand-written indentation around raw content in Write.
		/// </summary>
		private string indentChars;
		/// <summary>
		/// Shared with the writer settings so that raw line breaks match the writer's own.
		/// </summary>
		private string newLineChars = "\r\n";

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="output"></param>
		public CalcSummsWriter(Stream output)
		{
			this.output = output;
		}

		/// <summary>
		/// Сохраняет переменную в CALCSUMMS.XML.
		/// </summary>
		/// <param name="field"></param>
		public void Write(CalculatedField field)
		{
			this.CheckDisposed();

			if (this.writer == null)
			{
				this.Init();
			}

			IBDSVariable variable = new BDSVariable();
			// The field fills a fresh variable, and that variable's properties supply every
			// attribute written below.
			field.ToSummarization(variable);

			this.writer.WriteStartElement("Summarization");
			this.writer.WriteAttributeString("name", variable.Name);
			this.writer.WriteAttributeString("FieldName", variable.FieldName);
			// The alias goes through a hand-made escape written raw so that ' becomes &apos;,
			// which the standard attribute writer would not produce.
			this.WriteAttribute("aliasname", variable.Alias);
			this.writer.WriteAttributeString("basetype", string.Empty);
			this.writer.WriteAttributeString("SummaryType", variable.SummaryType);
			this.writer.WriteAttributeString("WeightField", string.Empty);
			this.writer.WriteAttributeString("category", string.Empty);
			this.writer.WriteAttributeString("previewvalue", string.Empty);
			this.writer.WriteAttributeString("longdescription", string.Empty);
			// Если используется в процентах
			if (!string.IsNullOrEmpty(variable.PercentageField))
			{
				this.writer.WriteAttributeString("PercentageField", variable.PercentageField);
			}

			// Список используемых полей
			string usedFields = variable.UsedFields;
			if (!string.IsNullOrEmpty(usedFields))
			{
				this.writer.WriteAttributeString("usedfields", usedFields);
			}

			this.writer.WriteAttributeString("calcType", variable.CalcType);

			var indexCalc = field as IndexCalcField;
			// Uses the index field's own base value only when IsCustomBaseValue is set; every
			// other field gets the fixed string.
			this.writer.WriteAttributeString("indexbase",
				indexCalc != null && indexCalc.IsCustomBaseValue ? indexCalc.BaseValue.ToString() : "1.#QNAN");

			// The enum member name is lower-cased.
			this.writer.WriteAttributeString("scriptLanguage", variable.ScriptLanguage.ToString().ToLower());

			// Only string variables get a dataType attribute; other types omit it.
			if (variable.Type == BDSVariableType.String)
			{
				this.writer.WriteAttributeString("dataType", "string");
			}

			// The encoded script becomes the element's text. Line feeds turn into the %nl% token
			// and carriage returns are dropped, so "a\r\nb" is written as "a%nl%b".
			this.writer.WriteRaw(this.EncodeScript(variable.SummarizationScript));
			this.writer.WriteRaw(this.newLineChars);

			// Because the element now holds raw text, indentation is written by hand. Five levels
			// of four spaces (20) line Defaults up one level below Summarization, which sits at
			// level four under metadata.
			for (int i = 0; i < 5; i++)
			{
				this.writer.WriteRaw(this.indentChars);
			}
			this.writer.WriteStartElement("Defaults");
			this.writer.WriteAttributeString("decimals", "-1");
			this.writer.WriteAttributeString("percentage", string.Empty);
			this.writer.WriteAttributeString("valueType", string.Empty);
			this.writer.WriteAttributeString("indexable", "false");
			this.writer.WriteEndElement();

			this.writer.WriteRaw(this.newLineChars);
			// Four levels put the closing Summarization tag in line with its start tag.
			for (int i = 0; i < 4; i++)
			{
				this.writer.WriteRaw(this.indentChars);
			}
			this.writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the value raw after EncodeAttribute. A null value gives an empty attribute.
		/// </summary>
		private void WriteAttribute(string name, string value)
		{
			this.writer.WriteStartAttribute(name);
			if (value != null)
			{
				this.writer.WriteRaw(this.EncodeAttribute(value));
			}
			this.writer.WriteEndAttribute();
		}

		/// <remarks>Вырезано всё, что связано с "escape:html". Также, вырезана проверка на XML-допустимые символы.</remarks>
		private string EncodeScript(string script)
		{
			if (this.scriptEscapes == null)
			{
				// The SortedList keeps lookups by character; the capacity matches the eight
				// entries added.
				this.scriptEscapes = new SortedList<char, string>(8);
				this.scriptEscapes.Add('\t', "&#x09;");
				this.scriptEscapes.Add('\n', "%nl%");
				this.scriptEscapes.Add('\r', string.Empty);
				this.scriptEscapes.Add('"', "&quot;");
				this.scriptEscapes.Add('&', "&amp;");
				this.scriptEscapes.Add('\'', "&apos;");
				this.scriptEscapes.Add('<', "&lt;");
				this.scriptEscapes.Add('>', "&gt;");
			}

			return this.Encode(script, this.scriptEscapes);
		}

		private string EncodeAttribute(string text)
		{
			if (this.attrEscapes == null)
			{
				this.attrEscapes = new SortedList<char, string>(5);
				this.attrEscapes.Add('"', "&quot;");
				this.attrEscapes.Add('&', "&amp;");
				this.attrEscapes.Add('\'', "&apos;");
				this.attrEscapes.Add('<', "&lt;");
				this.attrEscapes.Add('>', "&gt;");
			}

			return this.Encode(text, this.attrEscapes);
		}

		/// <summary>
		/// Scans the text one character at a time, replacing each character found in the table, so
		/// "R&amp;D's" becomes "R&amp;amp;D&amp;apos;s". The text must not be null, because Length
		/// is read first.
		/// </summary>
		private string Encode(string text, IDictionary<char, string> escapes)
		{
			int length = text.Length;
			// The starting capacity of twice the length only avoids early reallocation; longer
			// results still grow the builder.
			var encodedText = new StringBuilder(length * 2);
			for (int i = 0; i < length; i++)
			{
				char c = text[i];
				string replacement;
				if (escapes.TryGetValue(c, out replacement))
				{
					encodedText.Append(replacement);
				}
				else
				{
					encodedText.Append(c);
				}
			}

			return encodedText.ToString();
		}

		private void Init()
		{
			var settings = new XmlWriterSettings();
			settings.Encoding = UTF8.NoBOM;
			settings.Indent = true;
			settings.NewLineChars = this.newLineChars;
			this.indentChars = new string(' ', 4);
			settings.IndentChars = this.indentChars;

			this.writer = XmlWriter.Create(this.output, settings);
			// The XML declaration is written explicitly as a processing instruction, which must
			// come before the root element.
			this.writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\" ");
			this.writer.WriteStartElement("metadata");
			this.writer.WriteStartElement("Esri");
			this.writer.WriteStartElement("BusinessAnalyst");
			// A null value writes an empty element; the placeholders that follow do the same.
			this.writer.WriteElementString("LayerInfo", null);

			this.writer.WriteStartElement("MainLayer");
			this.writer.WriteAttributeString("file", string.Empty);
			this.writer.WriteStartElement("DataSource");
			this.writer.WriteStartElement("WS");
			this.writer.WriteAttributeString("PathName", string.Empty);
			this.writer.WriteAttributeString("CLSID", string.Empty);
			this.writer.WriteEndElement();
			this.writer.WriteStartElement("FeatureDataset");
			this.writer.WriteAttributeString("FeatureDataset", string.Empty);
			this.writer.WriteEndElement();
			this.writer.WriteStartElement("Dataset");
			this.writer.WriteAttributeString("Dataset", string.Empty);
			this.writer.WriteEndElement();
			this.writer.WriteEndElement();
			this.writer.WriteElementString("FIELDS", null);
			this.writer.WriteEndElement();

			this.writer.WriteElementString("Additionals", null);

			this.writer.WriteStartElement("Calculated");
			this.writer.WriteElementString("FIELDS", null);
			this.writer.WriteEndElement();

			// Left open on purpose: each Write adds a child here, and Dispose closes it.
			this.writer.WriteStartElement("Summarizations");
		}

		private void CheckDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException("CalcSummsWriter");
			}
		}

		/// <summary>
		/// Закрывает класс, сохраняя окончательный вариант CALCSUMMS.XML на диске.
		/// </summary>
		public void Dispose()
		{
			// Очищает ссылки на объекты, так как в тесте класс не закрывается
			this.disposed = true;

			// The writer exists only if Write ran at least once.
			if (this.writer != null)
			{
				// Closes the four elements left open by Init, innermost first.
				this.writer.WriteEndElement(); //<Summarizations>
				this.writer.WriteEndElement(); //<BusinessAnalyst>
				this.writer.WriteEndElement(); //<Esri>
				this.writer.WriteEndElement(); //<metadata>
				this.writer.WriteRaw(this.newLineChars);
				this.writer.Close();
				this.writer = null;
			}

			this.output = null;
			this.scriptEscapes = null;
			this.attrEscapes = null;
			this.indentChars = null;
			this.newLineChars = null;
		}
	}
}
