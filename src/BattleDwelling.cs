/// <summary>
/// Sends this dwelling's warriors along a stored Path to the owner's army gathering point, or sends
/// them to defend a player area. Path is written from outside through IPathfindable:
/// Building.TryActivate finds a route from StartPoint to EndPoint and assigns it. A send toward the
/// gathering is capped by the room the gathering has left. A defend send uses no path, no gathering
/// limit, and every stored unit.
/// </summary>
internal sealed class BattleDwelling : Dwelling, ISendable, IPathfindable
{
    public Player Owner { get; private set; }

    private ArmyGathering gathering;

    public override void Initialize()
    {
        base.Initialize();
        gathering = building.Owner.ArmyGathering;
    }

    private void Start()
    {
        base.Start();
        // Owner comes from the IOwnable component at Start. The gathering is taken earlier, in
        // Initialize, from building.Owner.
        Owner = GetComponent<IOwnable>().Owner;
    }

    public void OnMouseDown()
    {
        // enabled is set to true by Building.TryActivate, so the send panel opens only for an
        // activated building that belongs to the local player.
        if (enabled && building.Owner == ControllerCore.Current.Player)
        { 
            Owner.OnBattleSendOpen?.Invoke(this);
            OnButtonClicked?.Invoke(true);
            Owner.OnBattleDwellingOpen?.Invoke(this);
        }
    }

    public bool TrySendUnits(int unitCount)
    {
        // The count is clamped to the gathering's free room. For example, with MaxUnits 20,
        // PotentialUnits 17 and a request of 5, the count is 3. With no room left, the count falls
        // below MinSend and nothing is sent. Each spawned warrior is bound to this gathering.
        if (TrySendUnits(Path, u => u.GetComponent<Warrior>().Gathering = gathering, UnityEngine.Mathf.Min(gathering.MaxUnits - gathering.PotentialUnits, unitCount), gathering))
        {
            Owner.OnWarriorsSend?.Invoke(building.ID, unitCount);
            return true;
        }
        return false;
    }

    public void SendDefend(PlayerArea area)
    {
        // A null path and a null gathering mean the spawn loop is never cut short by a full
        // gathering. Only the stored UnitCount limits it.
        TrySendUnits(null, u => u.GetComponent<Warrior>().DefendArea = area, UnitCount, null);
    }

    public UnityEngine.Vector2 StartPoint => building.UnitRespawn;

    public UnityEngine.Vector2 EndPoint => gathering.transform.position;
    public System.Collections.Generic.LinkedList<UnityEngine.Vector2> Path { private get; set; }
}
