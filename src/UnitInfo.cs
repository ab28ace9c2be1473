/// <summary>
/// Immutable stat block for one kind of unit: hit points, damage, armour values, speed, food upkeep
/// per second, attack range, epoch and type. It also holds the sprite names that mark the start and
/// end of an attack animation. Unit copies HP and armour from it, and Warrior matches sprite names
/// against the two frame fields.
/// </summary>
internal sealed class UnitInfo
{
    public readonly Epoch Epoch;
    public readonly int StartHP;
    public readonly int Damage;
    public readonly int PhysicsArmor;
    public readonly int MagicArmor;
    public readonly float Speed;
    public readonly int FoodPerSecond;
    public readonly float Range;
    public readonly string StartAttackFrame;
    public readonly string EndAttackFrame;
    public readonly UnitType Type;

    public UnitInfo(Epoch epoch, int startHP, int damage, int physicsArmor, int magicArmor, float speed,
        int foodPerSecond, float range, UnitType type, 
        string startAttackFrame, string endAttackFrame)
    {
        this.Epoch = epoch;
        this.StartHP = startHP;
        this.Damage = damage;
        this.PhysicsArmor = physicsArmor;
        this.MagicArmor = magicArmor;
        this.Speed = speed;
        this.FoodPerSecond = foodPerSecond;
        this.Range = range;
        this.Type = type;
        this.StartAttackFrame = startAttackFrame;
        this.EndAttackFrame = endAttackFrame;
    }
}
