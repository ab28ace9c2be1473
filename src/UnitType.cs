/// <summary>
/// Unit categories. Undefined is -1, so Military starts at 0 and Spell is 5.
/// </summary>
public enum UnitType
{
    Undefined = -1,
    Military,
    Archer,
    Mage,
    Worker,
    Elite,
    Spell,
}
