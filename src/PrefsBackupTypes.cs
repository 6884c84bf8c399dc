/// <summary>
/// Names five value kinds, BOOL, FLOAT, INT, LONG and STRING, with ordinals 0 to 4.
/// </summary>
public enum PrefsBackupTypes
{
    BOOL,
    FLOAT,
    INT,
    LONG,
    STRING
}
