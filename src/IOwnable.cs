using UnityEngine;

/// <summary>
/// Base of everything a player owns: units, armies, the rally point and buildings. Holds the owner,
/// HP and armour; reaching zero HP is death.
/// </summary>
internal abstract class IOwnable : MonoBehaviour
{
    public int OwnerID;
    public int StartHP;

    public HPHandler OnHPChanged;
    public VoidHandler OnBuildingDeath;

    private int hp;

    public Player Owner => Game.CurrentGame.Players[OwnerID];

    /// <summary>
    /// Death fires once, when HP falls from above zero to zero or below.
    /// </summary>
    public virtual int HP
    {
        get => hp;
        protected set
        {
            var wasAlive = hp > 0;
            hp = value;
            OnHPChanged?.Invoke(hp);
            if (wasAlive && hp <= 0)
            {
                OnDeath();
            }
        }
    }

    public int MagicArmor { get; protected set; }

    public int PhysicsArmor { get; protected set; }

    protected virtual void Start()
    {
        HP = StartHP;
    }

    protected virtual void OnDeath()
    {
    }

    public virtual void GetPhysicsDamage(int damage)
    {
    }

    public virtual void GetMagicDamage(int damage)
    {
    }

    public delegate void HPHandler(int hp);

    public delegate void VoidHandler();
}
