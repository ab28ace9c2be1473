/// <summary>
/// A placed structure with hit points, a unit respawn point and a 2D footprint on the owner's path
/// grid. TryActivate is the placement step: it refuses while the owner's area is under attack,
/// blocks the footprint on the grid, and finds and stores a path for every IPathfindable component.
/// If any path fails it unblocks the footprint; otherwise it enables the building and its effects.
/// Damage lowers HP, and reaching zero removes the building from its area, reopens its footprint
/// and destroys it. Losing a building that has a MainBuilding ends the game in favour of the
/// owner's enemy.
/// </summary>
internal sealed class Building : IOwnable
{
    public int ID;
    public UnityEngine.Vector3 LocalUnitRespawn;
    /// <summary>
    /// The respawn point is the world position plus a local offset, and it is recomputed on every
    /// read, so it follows the building.
    /// </summary>
    public UnityEngine.Vector3 UnitRespawn => transform.position + LocalUnitRespawn;

    public float Width = 200f;

    private const float frontWidth = 5f;

    /// <summary>
    /// buildingHp is clamped at zero.
    /// </summary>
    private int buildingHp;

    public override int HP
    {
        get => buildingHp;
        protected set
        {
            // HP never goes below zero, so death fires once, when the value first reaches zero.
            var wasAlive = buildingHp > 0;
            buildingHp = System.Math.Max(0, value);
            OnHPChanged?.Invoke(buildingHp);

            // The first change away from StartHP raises the HP display event once; textCreated
            // stops it repeating. It comes before death, so a label made by a killing hit goes too.
            if(!textCreated && StartHP != buildingHp)
            {
                Game.CurrentGame.Players[OwnerID].OnBuildingHpChange?.Invoke(this);
                textCreated = true;
            }

            if(wasAlive && buildingHp == 0)
            {
                OnDeath();
            }
        }
    }

    private bool textCreated = false;

    private UnityEngine.Collider collider;

    /// <summary>
    /// The footprint spans the collider's x extent and runs from frontWidth below the building's y
    /// to Width above it. For example, y 100 with Width 200 gives 95 to 300.
    /// </summary>
    public Bounds2D Bounds
    {
        get
        {
            if(collider == null)
            {
                // The collider is looked up on the first read and cached.
                collider = GetComponent<UnityEngine.Collider>();
            }

            var y = transform.position.y;

            return new Bounds2D(
                new UnityEngine.Vector2(collider.bounds.min.x, y - frontWidth),
                new UnityEngine.Vector2(collider.bounds.max.x, y + Width)
            );
        }
    }

    protected override void Start()
    {
        base.Start();

        foreach (var renderer in GetComponentsInChildren<UnityEngine.SpriteRenderer>())
        {
            // Each sprite is turned to the owner's rotation so it faces the owner's way.
            renderer.transform.localEulerAngles = Owner.Rotation;
        }

        // Registration in the player area at Start is undone in OnDeath.
        Owner.PlayerArea.AddBuilding(this);
    }

    protected override void OnDeath()
    {
        OnBuildingDeath?.Invoke();
        Owner.PlayerArea.RemoveBuilding(this);
        // This reopens the footprint that TryActivate excluded, so paths can cross the spot again.
        Owner.Grid.IncludeArea(Bounds);
        UnityEngine.Object.Destroy(gameObject);

        // Unity's Destroy runs at the end of the frame, so the MainBuilding component can still be
        // found here.
        if(GetComponent<MainBuilding>() != null)
        {
            Game.CurrentGame.End(Owner.Enemy);
        }
    }

    public bool TryActivate()
    {
        if(Owner.PlayerArea.Attacked)
        {
            return false;
        }

        var pathfinder = Owner.Grid.Pathfinder;
        var bounds = Bounds;
        // The footprint is blocked before pathfinding so that the new paths route around the
        // building.
        Owner.Grid.ExcludeArea(bounds);

        foreach(var pathfindable in GetComponents<IPathfindable>())
        {
            // The pathfinder is shared, so each result is copied into its IPathfindable right
            // after its own search. If any search fails, the whole activation fails.
            if(!pathfinder.FindPath(pathfindable.StartPoint, pathfindable.EndPoint))
            {
                Owner.Grid.IncludeArea(bounds);
                return false;
            }

            pathfindable.Path = pathfinder.Path;
        }

        // Enabling the building and its effects is what allows them to react to clicks.
        enabled = true;
 
        foreach(var effect in GetComponents<BuildingEffect>())
        {
            effect.enabled = true;
        }

        Game.CurrentGame.AddBuilding(this);
        Owner.OnBuildingCreate?.Invoke(name, transform.position);

        return true;
    }
    /// <summary>
    /// Physical and magic damage both reduce HP by the full amount.
    /// </summary>
    public override void GetPhysicsDamage(int damage) => HP -= damage;

    public override void GetMagicDamage(int damage) => HP -= damage;
}
