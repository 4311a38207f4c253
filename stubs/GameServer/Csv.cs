// Stand-in for the game's server: reads the data folder's CSV tables (a header row of column names, commas, double quotes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GameServer
{
	/// <summary>One CSV record, read by column name; a missing column reads as empty.</summary>
	public class Row
	{
		readonly Dictionary<string, string> cells;

		public Row(Dictionary<string, string> cells) { this.cells = cells; }

		public string Str(string name)
		{
			string v;
			return cells.TryGetValue(name, out v) ? v : "";
		}

		public int Int(string name)
		{
			int v;
			int.TryParse(Str(name).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public float Float(string name)
		{
			float v;
			float.TryParse(Str(name).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public bool Bool(string name)
		{
			string s = Str(name).Trim();
			return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class Csv
	{
		/// <summary>The rows of a file, or none when it does not exist.</summary>
		public static List<Row> Load(string path)
		{
			return File.Exists(path) ? Parse(File.ReadAllText(path)) : new List<Row>();
		}

		/// <summary>The first record names the columns; blank records are skipped.</summary>
		public static List<Row> Parse(string text)
		{
			List<List<string>> records = Records(text.TrimStart('\uFEFF'));
			List<Row> rows = new List<Row>();
			if (records.Count == 0) return rows;
			List<string> header = records[0];
			for (int r = 1; r < records.Count; r++)
			{
				Dictionary<string, string> cells = new Dictionary<string, string>();
				for (int c = 0; c < header.Count && c < records[r].Count; c++)
					cells[header[c].Trim()] = records[r][c];
				rows.Add(new Row(cells));
			}
			return rows;
		}

		static List<List<string>> Records(string text)
		{
			List<List<string>> records = new List<List<string>>();
			List<string> record = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"' && cell.Length == 0) quoted = true;
				else if (c == ',') { record.Add(cell.ToString()); cell.Clear(); }
				else if (c == '\r' || c == '\n')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
					record.Add(cell.ToString()); cell.Clear();
					AddRecord(records, record);
					record = new List<string>();
				}
				else cell.Append(c);
			}
			record.Add(cell.ToString());
			AddRecord(records, record);
			return records;
		}

		static void AddRecord(List<List<string>> records, List<string> record)
		{
			foreach (string v in record)
				if (v.Trim().Length > 0) { records.Add(record); return; }
		}
	}
}
