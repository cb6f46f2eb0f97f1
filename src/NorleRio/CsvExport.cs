using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NorleRio {
    /// <summary>
    /// Builds CSV text a row at a time. Columns follow the order in which their keys were first
    /// set; a key that a row never set is an empty field.
    /// </summary>
    public class CsvExport {
        private readonly string separator;
        private readonly bool includeSeparatorLine;
        private readonly List<string> fields = new List<string>();
        private readonly List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

        /// <param name="separator">text between the fields of a line</param>
        /// <param name="includeSeparatorLine">when true the file starts with a "sep=" line naming the separator</param>
        public CsvExport(string separator, bool includeSeparatorLine) {
            this.separator = separator;
            this.includeSeparatorLine = includeSeparatorLine;
        }

        /// <summary>
        /// Starts a new row; the indexer sets the fields of the newest row.
        /// </summary>
        public void AddRow() {
            rows.Add(new Dictionary<string, object>());
        }

        public object this[string field] {
            set {
                if (!fields.Contains(field))
                    fields.Add(field);
                rows[rows.Count - 1][field] = value;
            }
        }

        /// <param name="path">file to write, replaced if it exists</param>
        /// <param name="includeHeaderLine">when true the first line holds the keys</param>
        public void ExportToFile(string path, bool includeHeaderLine) {
            StringBuilder sb = new StringBuilder();
            if (includeSeparatorLine)
                sb.Append("sep=").Append(separator).Append("\r\n");
            if (includeHeaderLine)
                AppendLine(sb, fields);
            foreach (Dictionary<string, object> row in rows) {
                List<string> values = new List<string>();
                foreach (string field in fields) {
                    object value;
                    values.Add(row.TryGetValue(field, out value) && value != null ? value.ToString() : string.Empty);
                }
                AppendLine(sb, values);
            }
            File.WriteAllText(path, sb.ToString());
        }

        private void AppendLine(StringBuilder sb, List<string> values) {
            for (int i = 0; i < values.Count; i++) {
                if (i > 0)
                    sb.Append(separator);
                string v = values[i];
                if (v.Contains(separator) || v.Contains("\"") || v.Contains("\r") || v.Contains("\n"))
                    v = "\"" + v.Replace("\"", "\"\"") + "\"";
                sb.Append(v);
            }
            sb.Append("\r\n");
        }
    }
}
