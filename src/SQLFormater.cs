using System.Collections.Generic;

/// <summary>
/// Describes a plain select: the table and the columns to read.
/// </summary>
public class SQLFormater
{
	public string _table;
	public List<string> _columnHeaders = new List<string>();

	public SQLFormater(string table)
	{
		_table = table;
	}
}
