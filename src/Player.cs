/*
 * Holds one side's match state as public fields, plus four counters (level, gold, food, unit
 * count) whose setters store the value and then raise the matching ValueChanged event. Player
 * itself raises only those four events; every other delegate field is a slot that other code fills
 * and invokes. IOwnable.Owner reaches a player as Game.CurrentGame.Players[OwnerID], and
 * UnitFactory sets OwnerID from ID. For a unit's Owner to come back to the player that made it, ID
 * must therefore equal that player's index in Players.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One side of the match: its resources, its places on the map and the events the interface listens
/// to.
/// </summary>
internal sealed class Player
{
    public int ID;
    public Race Race;
    public Epoch Epoch;
    /// <summary>
    /// +1 for the left player, who attacks to the right; -1 for the right one.
    /// </summary>
    public int Direction;
    /// <summary>
    /// Euler angles of this player's sprites; the right player's are mirrored.
    /// </summary>
    public Vector3 Rotation;
    public Player Enemy;
    public GameObject MainBuilding;
    public ArmyGathering ArmyGathering;
    public PlayerArea PlayerArea;
    public Bounds2D Area;
    public Bounds2D BuildingArea;
    /// <summary>
    /// Cell grid for this player's pathfinding, where blocked cells are counted per area so that
    /// overlapping areas free a cell only once all of them are removed.
    /// </summary>
    public MapGrid Grid;

    private int level;
    private int gold;
    private int food;
    private int unitCount;

    public int Level
    {
        get => level;
        // The field is written before the event fires, so a handler that reads Level sees the new
        // value; the event fires on every assignment, even an unchanged one.
        set { level = value; OnLevelChanged?.Invoke(value); }
    }

    public int Gold
    {
        get => gold;
        // Any value is stored as given, a negative one included, and the event still fires.
        set { gold = value; OnGoldChanged?.Invoke(value); }
    }

    public int Food
    {
        get => food;
        set { food = value; OnFoodChanged?.Invoke(value); }
    }

    public int UnitCount
    {
        get => unitCount;
        // UnitFactory.GetUnit adds one for each unit it makes; nothing in this class lowers it.
        set { unitCount = value; OnUnitCountChanged?.Invoke(value); }
    }

    /// <summary>
    /// Invoked with ?., so with no handler attached the setters only store the value; handlers are
    /// added with += because these are plain public fields.
    /// </summary>
    public ValueChanged OnLevelChanged;
    public ValueChanged OnGoldChanged;
    public ValueChanged OnFoodChanged;
    public ValueChanged OnUnitCountChanged;

    /// <summary>
    /// Player never invokes these or the fields below; it only holds them so that the code that
    /// raises each one and the interface that handles it share one object.
    /// </summary>
    public UnitSendOpen<BattleDwelling> OnBattleSendOpen;
    public UnitSendOpen<BattleDwelling> OnBattleDwellingOpen;
    public UnitSendOpen<Farm> OnFarmSendOpen;
    public SendWarriorsHandler OnWarriorsSend;
    public SendWorkersHandler OnWorkersSend;
    public ArmyCreationHandler OnArmyCreated;
    public VoidEvent BuildingActivated;
    public VoidEvent OnBulidingManagerOpen;
    public VoidEvent OnPlayerEpochChanged;
    public VoidEvent OnMenuClosed;
    public EpochHandler OnEpochChanged;
    public EpochMenuHandler OnEpochMenuOpening;
    public BuildingHandler OnBuildingHpChange;
    public BuildingCreateHandler OnBuildingCreate;
    public MainBuildingHandler OnMainBuildingChanged;

    public delegate void VoidEvent();
    public delegate void ValueChanged(int value);
    public delegate void ArmyCreationHandler(Army army);
    public delegate void SendWarriorsHandler(int building, int count);
    public delegate void SendWorkersHandler(int mainBuilding, int farm, int count);
    public delegate void UnitSendOpen<T>(T sendable);
    public delegate void EpochHandler(Epoch epoch);
    public delegate void EpochMenuHandler(IEnumerable<Epoch> epoches);
    public delegate void BuildingHandler(Building building);
    public delegate void BuildingCreateHandler(string name, Vector3 position);
    public delegate void MainBuildingHandler(MainBuilding mainBuilding);
}
