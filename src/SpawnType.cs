/// <summary>
/// Five named values with no explicit numbers, so normal is 0 and is the default.
/// </summary>
public enum SpawnType
{
    normal,
    oil,
    fix,
    boom,
    skill
}
