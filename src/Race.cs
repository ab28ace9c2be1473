/// <summary>
/// Three race values, numbered 0 to 2 in declaration order.
/// </summary>
public enum Race
{
    Human,
    Orcs,
    Elf,
}
