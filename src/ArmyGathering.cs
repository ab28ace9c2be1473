/*
 * Collects a player's arriving warriors into a grid of waiting slots and keeps per-type sets and
 * counts. It can send chosen warriors off as a new Army, or hand all of them to a defended area.
 * Warriors heading here add to PotentialUnits through Warrior.Gathering, and Visit runs when one
 * finishes its walk, assigning it a slot and firing the change callbacks. Clicking the gathering
 * raises OnOpen once at least MinSend warriors are present; Regath then builds the army from a map
 * of grid cells to unit types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class ArmyGathering : IOwnable, IVisiable<Warrior>
{
    public int MaxUnits = 20;
    public Vector2 GatheringDelta = new Vector2(20, 10);
    public int RowsCount = 5;
    public float StartLength = 100;
    public IntVector2 Size = new IntVector2(5, 5);
    public int MinSend = 1;
    public int PotentialUnits;
    public Dictionary<UnitType, int> TypeCount;
    public VoidHandler OnUnitsCountChange;
    public VoidHandler OnOpen;
    public UnitCountChange OnUnitCountAdding;
    private int currentRow;
    private float currentLength;
    private readonly Dictionary<UnitType, HashSet<Warrior>> warriors = new Dictionary<UnitType, HashSet<Warrior>>();
    public IEnumerable<UnitType> Types { get { return warriors.Keys; } }
    public IEnumerable<Warrior> Warriors { get { return warriors.Values.SelectMany(w => w); } }
    
    public int CurrentUnits { get; private set; }

    protected override void Start()
    {
        base.Start();
        currentLength = StartLength;
        TypeCount = new Dictionary<UnitType, int>();
    }

    private void OnMouseDown()
    {
        if (CurrentUnits < MinSend)
            return;
        if (OnOpen != null)
            OnOpen();
    }

    public void Visit(Warrior warrior)
    {
        warrior.Gathering = null;
        SetDestination(warrior);
        CurrentUnits++;
        var type = warrior.Type;
        if (!warriors.ContainsKey(type))
            warriors[type] = new HashSet<Warrior>();
        warriors[type].Add(warrior);
        // TypeCount is replaced with a fresh dictionary rather than edited, so anyone still
        // holding the old one keeps the prior counts.
        TypeCount = warriors.ToDictionary(p => p.Key, p => p.Value.Count);
        if (OnUnitsCountChange != null)
            OnUnitsCountChange();
        if (OnUnitCountAdding != null)
            OnUnitCountAdding(warrior.Type);
    }

    private void SetDestination(Warrior warrior)
    {
        // Slots fill row by row along y, then step back along x. With the defaults, five rows sit
        // at depth 100 in the owner's direction, five more at 80, and so on down to -20; after
        // that the depth wraps back to 100.
        var destination = (Vector2)transform.position + new Vector2(Owner.Direction * currentLength, currentRow * GatheringDelta.y);
        warrior.Destination = destination;
        if (++currentRow == RowsCount)
        {
            currentRow = 0;
            currentLength -= GatheringDelta.x;
            if (currentLength < -GatheringDelta.x)
                currentLength = StartLength;
        }
    }

    public Army Regath(Dictionary<IntVector2, UnitType> positions)
    {
        var armyObj = new GameObject("Army");
        var t = armyObj.transform;
        var army = armyObj.AddComponent<Army>();
        army.OwnerID = OwnerID;
        foreach (var p in positions)
        {
            // Each grid cell takes the first warrior of the requested type, so that type needs at
            // least one warrior left here.
            var warrior = warriors[p.Value].First();
            warriors[p.Value].Remove(warrior);
            var transform = warrior.transform;
            transform.parent = t;
            var gatheringDelta = Vector2.Scale(GatheringDelta, p.Key.toVector2);
            // Cells are laid out from a point one column beyond StartLength on the x axis. For
            // example, cell (2,1) with the defaults lands 160 right and 10 up from the gathering.
            var armyStartPos = this.transform.position + new Vector3(StartLength+GatheringDelta.x, 0);
            transform.position = new Vector3(armyStartPos.x + gatheringDelta.x, armyStartPos.y + gatheringDelta.y,
                transform.position.z);
            army.AddWarrior(warrior);
            warrior.Army = army;
        }
        // The warriors sent stop counting as potential; the remaining count is rebuilt from the
        // leftovers.
        PotentialUnits -= positions.Count;
        CurrentUnits = 0;
        foreach (var p in warriors)
            CurrentUnits += p.Value.Count;
        TypeCount = warriors.ToDictionary(p => p.Key, p => p.Value.Count);
        if (ControllerCore.Current.Player.OnArmyCreated != null)
            ControllerCore.Current.Player.OnArmyCreated(army);
        if (OnUnitsCountChange != null)
            OnUnitsCountChange();
        return army;
    }

    /// <summary>
    /// All warriors go to the area and leave their sets here.
    /// </summary>
    public void Defend(PlayerArea area)
    {
        foreach (var warrior in Warriors)
            warrior.DefendArea = area;
        warriors.Clear();
        TypeCount = new Dictionary<UnitType, int>();
        PotentialUnits -= CurrentUnits;
        CurrentUnits = 0;
        if (OnUnitsCountChange != null)
            OnUnitsCountChange();
    }

    public delegate void VoidHandler();

    public delegate void UnitCountChange(UnitType unit);
}
