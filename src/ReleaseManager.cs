/*
 * Database row describing release settings for one gate, keyed by Gate. Every value is stored as a
 * string.
 */
using SQLite4Unity3d;

public class ReleaseManager
{
    [PrimaryKey]
    public string Gate { get; set; }

    public string DropMin { get; set; }

    public string DropMax { get; set; }

    public string ReleaseMin { get; set; }

    public string ReleaseMax { get; set; }

    public string Colors { get; set; }

    public string Combo { get; set; }

    /// <summary>
    /// Lists all seven fields in one line.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[ReleaseManager: Gate={0}, DropMin={1}, DropMax={2}, ReleaseMin={3}, ReleaseMax={4}, Colors={5}, Combo={6}]", 
                             Gate, 
                             DropMin, 
                             DropMax, 
                             ReleaseMin, 
                             ReleaseMax, 
                             Colors, 
                             Combo);
    }
}
