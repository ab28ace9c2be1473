/// <summary>
/// Base for buildings that produce and send units. While its coroutine runs, every DwellDelay
/// seconds it adds one stored unit if it is below MaxUnits and the owner can pay UnitPrice,
/// deducting the price. TrySendUnits rejects counts below MinSend and otherwise starts a coroutine
/// that spawns stored units one per SpawnDelay at the respawn point. Each spawned unit gets the
/// given path and setup action. Sending stops when the count is reached, when the store is empty,
/// or when a given gathering reports PotentialUnits equal to MaxUnits.
/// </summary>
internal abstract class Dwelling : BuildingEffect
{
    public string UnitName;
    public int MaxUnits = 1;
    public int UnitPrice = 50;
    public float DwellDelay = 5f;
    public float SpawnDelay = 2f;
    public int MinSend = 1;

    protected Building building;

    private UnityEngine.Coroutine dwelling;
    public bool DwellActive;


    private int unitCount;
    public int UnitCount
    {
        get => unitCount;
        set
        {
            // The event fires on every assignment, even when the value is unchanged.
            unitCount = value;
            OnUnitCountChanged?.Invoke(unitCount);
        }
    }

    public VoidHandler OnUnitCountChanged;
    public ButtonClicked OnButtonClicked;

    public override void Initialize()
    {
        base.Initialize();
        building = GetComponent<Building>();
    }

    protected override void Start()
    {
        base.Start();
        Game.CurrentGame.OnDwellingStart?.Invoke(this);
        StartDwell();
    }

    private void OnMouseDown()
    {
        if(building.Owner == ControllerCore.Current.Player)
        {
            // false tells listeners the click came from a plain dwelling, while BattleDwelling
            // passes true.
            OnButtonClicked?.Invoke(false);
        }
    }

    private System.Collections.IEnumerator Dwell()
    {
        while (true)
        {
            yield return new UnityEngine.WaitForSeconds(DwellDelay);

            // For example, with 120 gold, a price of 50, MaxUnits 3 and 2 stored, the store
            // becomes 3 and gold becomes 70.
            if (UnitCount < MaxUnits && building.Owner.Gold >= UnitPrice)
            {
                UnitCount++;
                building.Owner.Gold -= UnitPrice;
            }
        }
    }

    protected bool TrySendUnits(System.Collections.Generic.LinkedList<UnityEngine.Vector2> path, System.Action<UnityEngine.GameObject> action, int count, ArmyGathering gathering = null)
    {
        if (count < MinSend)
        {
            return false;
        }

        // true only means the coroutine started; fewer than count units may spawn if the store
        // runs out.
        StartCoroutine(SendUnitsCoroutine(path, action, count, gathering));
        return true;
    }

    private System.Collections.IEnumerator SendUnitsCoroutine(System.Collections.Generic.LinkedList<UnityEngine.Vector2> path, System.Action<UnityEngine.GameObject> action, int count, ArmyGathering gathering = null)
    {
        for (int i = 0; i < count && UnitCount > 0; i++)
        {
            var unit = UnitFactory.GetUnit(UnitName, building.Owner, building.UnitRespawn);
            unit.Path = path;
            action?.Invoke(unit.gameObject);
            UnitCount--;

            // The gathering is checked after the wait, so every send spawns at least one unit
            // before it can stop.
            yield return new UnityEngine.WaitForSeconds(SpawnDelay);

            if (gathering != null && gathering.PotentialUnits == gathering.MaxUnits) 
            {
                yield break; 
            }
        }
    }

    public void StartDwell()
    {
        // The null check keeps a second call from starting a second production loop.
        if(dwelling == null)
        {
            dwelling = StartCoroutine(Dwell());
            DwellActive = true;
        }
    }

    public void StopDwell()
    {
        if(dwelling != null)
        {
            StopCoroutine(dwelling);
            DwellActive = false;
        }

        // Clearing the handle lets a later StartDwell begin a fresh loop.
        dwelling = null;
    }

    public delegate void VoidHandler(int value);
    public delegate void ButtonClicked(bool calledFromBattleDwelling);
}
