using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class CSVReader
{
	/// <summary>
	/// One dictionary per row after the header, keyed by the header's names; missing cells are
	/// empty strings and blank lines are skipped. A field in double quotes may hold commas, line
	/// breaks and doubled quotes.
	/// </summary>
	public static List<Dictionary<string, object>> Read(TextAsset data)
	{
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<List<string>> rows = Parse(data.text);
		if (rows.Count == 0)
			return list;

		List<string> header = rows[0];
		for (int i = 1; i < rows.Count; i++)
		{
			List<string> row = rows[i];
			if (row.Count == 1 && row[0].Length == 0)
				continue;
			Dictionary<string, object> entry = new Dictionary<string, object>();
			for (int j = 0; j < header.Count; j++)
				entry[header[j]] = j < row.Count ? row[j] : string.Empty;
			list.Add(entry);
		}
		return list;
	}

	static List<List<string>> Parse(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"')
					field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else
					quoted = false;
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					i++;
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else
				field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
