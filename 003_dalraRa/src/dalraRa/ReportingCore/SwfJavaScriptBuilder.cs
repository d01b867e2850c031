/*
 * Produces a JavaScript snippet that exposes data bound to SWF objects to scripts. Each registered
 * SwfObject is resolved through DynamicContentResolver, and its variables, field names and records
 * are written into four global objects keyed by the swf id. Fixed accessor functions that read
 * those tables are appended at the end. All names and values are emitted as single-quoted string
 * literals run through EscapeJsString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    public class SwfJavaScriptBuilder
    {
        private static string s_apiFunctions = @" 
function getVariableValue(id, varName) { 
	return id2variables[id][varName]; 
}

function getVariableCount(id) {
	return id2variableNames[id].length;
}

function getVariableName(id, num) {
	return id2variableNames[id][num];
}

function getFieldCount(id) {
	return id2fieldNames[id].length;
}

function getFieldName(id, num) {
	return id2fieldNames[id][num];
}

function getRecordCount(id) {
	return id2records[id].length;
}

function getValue(id, fieldName, recIdx) {
	return id2records[id][recIdx][fieldName];
}
";
        /// <summary>
        /// Keyed by swf id. AddSwf with an id already present throws ArgumentException because of
        /// Dictionary.Add. Clear frees the ids for reuse.
        /// </summary>
        Dictionary<int, SwfObject> m_swfs = new Dictionary<int, SwfObject>();

        public SwfJavaScriptBuilder()
		{
		}

        public void AddSwf(SwfObject swf, int swfId)
        {
            m_swfs.Add(swfId, swf);
        }

        public string GenerateJavaScripts()
        {
            // With nothing registered the result is empty, and the accessor functions are left out
            // as well.
            if (m_swfs.Count == 0)
                return "";

            StringBuilder strBld = new StringBuilder();
            strBld.Append("var id2variables = {};\n");
            strBld.Append("var id2variableNames = {};\n");
			strBld.Append("var id2fieldNames = {};\n");
			strBld.Append("var id2records = {};\n");
			
            foreach (KeyValuePair<int, SwfObject> pairSwf in m_swfs)
            {
                int swfId = pairSwf.Key;
                SwfObjectData data = DynamicContentResolver.GetSwfObjectData(pairSwf.Value);
                
                #region Create Variable Names
                StringBuilder varNameSb = new StringBuilder();
                // A builder length above 1 means an item is already present after the opening
                // bracket, so only later items get a leading comma. For variables a and b under id
                // 3 this gives id2variableNames[3] = ['a','b'];
                varNameSb.Append("[");
                foreach (string variableName in data.Variables)
                {
                    if (varNameSb.Length > 1)
                        varNameSb.Append(",");
                    varNameSb.Append(String.Format("'{0}'", EscapeJsString(variableName)));
                }
                varNameSb.Append("]");
                strBld.Append(string.Format("id2variableNames[{0}] = {1};\n", swfId, varNameSb.ToString()));
                #endregion

                #region Create Variables
                StringBuilder varsSb = new StringBuilder();
                varsSb.Append("{");
                foreach (string variableName in data.Variables)
                {
                    if (varsSb.Length > 1)
                        varsSb.Append(", ");
                    // Values are stored as strings. If a=1, the line reads id2variables[3] =
                    // {'a':'1', 'b':'x'};
                    varsSb.Append(String.Format("'{0}':'{1}'", EscapeJsString(variableName), EscapeJsString(Convert.ToString(data.GetVariableValue(variableName)))));
                }
                varsSb.Append("}");

                strBld.Append(string.Format("id2variables[{0}] = {1};\n", swfId, varsSb.ToString()));
                #endregion
				
				#region fields
				StringBuilder fSb = new StringBuilder();
                fSb.Append("[");
				foreach (FieldReference fr in data.Fields)
                {
                    if (fSb.Length > 1)
                        fSb.Append(",");                    
                    fSb.Append(String.Format("'{0}'", EscapeJsString(fr.Name)));
                }
				fSb.Append("]");
				strBld.Append(string.Format("id2fieldNames[{0}] = {1};\n", swfId, fSb.ToString()));
				#endregion
				
				#region records
				DataRecord[] rows = data.DataRows;
				StringBuilder rSb = new StringBuilder();
				rSb.Append("[");
                // Records become an array of objects keyed by field name, in DataRows order, so
                // getValue(id, fieldName, recIdx) indexes by row and then by name.
                for (int i = 0; i < rows.Length; i++)
                {
                    DataRecord rec = rows[i];
					StringBuilder recSb = new StringBuilder();
                    recSb.Append("{");
                    foreach (FieldReference fr in data.Fields)
                    {
                        if (recSb.Length > 1)
                            recSb.Append(", ");
                        
                        // Field values go through Convert.ToString, so a null field value
                        // becomes an empty string, as with variables.
                        recSb.Append(String.Format("'{0}':'{1}'", EscapeJsString(fr.Name), EscapeJsString(Convert.ToString(rec.GetValue(fr)))));
                    }
					recSb.Append("}");
                    if (rSb.Length > 1)
						rSb.Append(", ");
					
					rSb.Append(recSb);
                }
				
				rSb.Append("]");
				strBld.Append(string.Format("id2records[{0}] = {1};\n", swfId, rSb.ToString()));
				#endregion
            }
            
            return strBld.ToString() + s_apiFunctions;
        }

        private static string EscapeJsString(string s)
        {
            if (s == null)
                return "";
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default:
                        if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public void Clear()
        {
            m_swfs.Clear();
        }
    }
}
