/// <summary>
/// One drop line of a combo: ComboIndex orders the lines of ComboID; all values are stored as text.
/// </summary>
public class Combos
{
    public string ComboID { get; set; }

    public string ComboIndex { get; set; }

    public string ComboLevel { get; set; }

    public string DropLocation { get; set; }

    public string DropColor { get; set; }

    public string TTN { get; set; }
}
