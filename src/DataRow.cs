using System.Collections.Generic;

/// <summary>
/// One row read by DAL.Select, its values by column name; a NULL reads as DBNull.Value.
/// </summary>
public class DataRow
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public object this[string column]
	{
		get { return values[column]; }
		set { values[column] = value; }
	}
}
