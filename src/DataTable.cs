using System.Collections.Generic;

/// <summary>
/// Rows read by DAL.Select.
/// </summary>
public class DataTable
{
	public List<DataRow> Rows = new List<DataRow>();
}
