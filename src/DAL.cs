using System;
using System.Collections.Generic;
using QUADETRA.QUADETRAYosh;
using SQLite;

/// <summary>
/// Reads the game database opened by Yosh.
/// </summary>
public static class DAL
{
	/// <summary>
	/// Selects the formater's columns from its table; names are quoted as identifiers, since they
	/// cannot be parameters.
	/// </summary>
	public static DataTable Select(SQLFormater formater)
	{
		List<string> columns = formater._columnHeaders.ConvertAll(Quote);
		string sql = "SELECT " + string.Join(", ", columns) + " FROM " + Quote(formater._table);
		DataTable table = new DataTable();
		var statement = SQLite3.Prepare2(Yosh.Instance.Connection.Handle, sql);
		try
		{
			while (SQLite3.Step(statement) == SQLite3.Result.Row)
			{
				DataRow row = new DataRow();
				for (int i = 0; i < formater._columnHeaders.Count; i++)
				{
					row[formater._columnHeaders[i]] = (object)SQLite3.ColumnString(statement, i) ?? DBNull.Value;
				}
				table.Rows.Add(row);
			}
		}
		finally
		{
			SQLite3.Finalize(statement);
		}
		return table;
	}

	private static string Quote(string name)
	{
		return "\"" + name.Replace("\"", "\"\"") + "\"";
	}
}
