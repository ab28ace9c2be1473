/// <summary>
/// A resource building that workers reach from the main building along Path. TrySendUnits asks the
/// current MainBuilding to send up to the farm's free slots and counts those workers as assigned.
/// An arriving worker is hidden, waits until the farm is free, works alone for WorkingTime seconds,
/// and then reappears carrying the farm's Gold and Food with its path reversed. The farm also
/// tracks replacements of the owner's main building.
/// </summary>
internal sealed class Farm : BuildingEffect, IVisiable<Worker>, ISendable, IPathfindable
{
    public System.Collections.Generic.LinkedList<UnityEngine.Vector2> Path { get; set; }
    public int Gold, Food;
    public float WorkingTime = 1f;
    public string WorkerAnim = "WalkMine";
    public int MaxUnits = 5;

    private int currentUnits;
    private Player owner;

    /// <summary>
    /// This is how many more workers could go: the smaller of the workers at home and the free
    /// slots. For example, 7 at home with 3 of 5 slots used gives 2.
    /// </summary>
    public int UnitCount => System.Math.Min(mainBuilding.UnitCount, MaxUnits - CurrentUnits);

    public int CurrentUnits { get => currentUnits; private set 
        {
            currentUnits = value;
            OnUnitCountChanged?.Invoke(value);
        } }

    public Dwelling.VoidHandler UnitsCountChanged
    {
        // This forwards to the main building's count handler rather than keeping its own.
        set => mainBuilding.OnUnitCountChanged = value;
        get => mainBuilding.OnUnitCountChanged;
    }

    public VoidHandler OnUnitCountChanged;

    public override void Initialize()
    {
        base.Initialize();
        building = GetComponent<Building>();
        // main is taken in Initialize and supplies StartPoint, so it is available when
        // Building.TryActivate looks for the path.
        main = building.Owner.MainBuilding.transform.GetComponent<Building>();
    }

    private MainBuilding mainBuilding;
    private Building main;
    private Building building;

    protected override void Start()
    {
        base.Start();
        mainBuilding = building.Owner.MainBuilding.GetComponent<MainBuilding>();
        owner = main.Owner;
        // Keeps taking workers from the current main building after it is replaced.
        owner.OnMainBuildingChanged += newMainBuilding => mainBuilding = newMainBuilding;
        Game.CurrentGame.OnFarmStart?.Invoke(this);
    }

    public bool TrySendUnits(int unitCount)
    {
        // The request is clamped to free slots. A result below the main building's MinSend is
        // refused.
        var count = System.Math.Min(unitCount, MaxUnits - CurrentUnits);

        if (mainBuilding.TrySendWorkers(this, count))
        {
            // Assigned workers are counted when the send starts, not when they arrive.
            CurrentUnits += count;
            return true;
        }
        return false;
    }

    private bool empty = true;

    public void OnMouseDown()
    {
        if(enabled && building.Owner == ControllerCore.Current.Player)
        {
            owner.OnFarmSendOpen?.Invoke(this);
        }
    }

    public void Visit(Worker worker)
    {
        // The worker stays hidden while it waits and works.
        worker.gameObject.SetActive(false);
        StartCoroutine(Leave(worker));
    }

    private System.Collections.IEnumerator Leave(Worker worker)
    {
        // Only one worker works at a time; others arriving while busy wait their turn inside.
        while (!empty)
        {
            yield return null;
        }

        // The farm is claimed before the work delay, so later arrivals loop until empty is set
        // again.
        empty = false;
        yield return new UnityEngine.WaitForSeconds(WorkingTime);
     
        worker.gameObject.SetActive(true);
        worker.Food = Food;
        worker.Gold = Gold;
        worker.Anim = WorkerAnim;
        worker.ReversePath();
        empty = true;
    }

    /// <summary>
    /// The farm's path runs from the main building's respawn point to this farm's respawn point.
    /// </summary>
    public UnityEngine.Vector2 StartPoint => main.UnitRespawn;
    public UnityEngine.Vector2 EndPoint => building.UnitRespawn;
    public delegate void VoidHandler(int value);
}
