/// <summary>
/// Exposes a unit count and an attempt to send some units, which returns true or false.
/// </summary>
internal interface ISendable
{
    int UnitCount { get; }
    
    bool TrySendUnits(int unitCount);
}
