using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Reads comma separated text: rows of fields split by a delimiter; a field in quotes may hold
/// the delimiter, line breaks and doubled quotes (one quote each).
/// </summary>
public static class CsvParser
{
	/// <summary>
	/// The first row of a file and the rows after it.
	/// </summary>
	public class HeadAndTail
	{
		public IList<string> first;
		public IEnumerable<IList<string>> second;
	}

	/// <summary>
	/// Parses the whole of reader: first is the header row, second the other rows. Empty lines are skipped.
	/// </summary>
	public static HeadAndTail ParseHeadAndTail(TextReader reader, char delimiter, char quote)
	{
		List<IList<string>> rows = Parse(reader, delimiter, quote);
		HeadAndTail result = new HeadAndTail();
		result.first = rows.Count > 0 ? rows[0] : new List<string>();
		result.second = rows.Count > 1 ? rows.GetRange(1, rows.Count - 1) : new List<IList<string>>();
		return result;
	}

	static List<IList<string>> Parse(TextReader reader, char delimiter, char quote)
	{
		List<IList<string>> rows = new List<IList<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;
		bool rowHasData = false;
		int c;
		while ((c = reader.Read()) != -1)
		{
			char ch = (char)c;
			if (inQuotes)
			{
				if (ch == quote)
				{
					if (reader.Peek() == quote)
					{
						field.Append(quote);
						reader.Read();
					}
					else
					{
						inQuotes = false;
					}
				}
				else
				{
					field.Append(ch);
				}
			}
			else if (ch == quote)
			{
				inQuotes = true;
				rowHasData = true;
			}
			else if (ch == delimiter)
			{
				row.Add(field.ToString());
				field.Length = 0;
				rowHasData = true;
			}
			else if (ch == '\r' || ch == '\n')
			{
				if (ch == '\r' && reader.Peek() == '\n')
				{
					reader.Read();
				}
				if (rowHasData)
				{
					row.Add(field.ToString());
					rows.Add(row);
				}
				row = new List<string>();
				field.Length = 0;
				rowHasData = false;
			}
			else
			{
				field.Append(ch);
				rowHasData = true;
			}
		}
		if (rowHasData)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
