/*
 * Tracks one owner's buildings and the warriors attacking and defending them. The first
 * AddAttacker marks the area attacked, asks each battle dwelling to send defenders, and moves
 * gathering warriors into the defence. While the area is attacked, Update retargets the warriors
 * each frame, sending attackers at the nearest building and defenders at the nearest attacker.
 * When the last attacker is removed, the defenders join a new army.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal sealed class PlayerArea : MonoBehaviour
{
    public bool Attacked { get; private set; }
    
    /// <summary>
    /// Owner must be set before AddAttacker or RemoveAttacker runs, because both read its members.
    /// </summary>
    public Player Owner { private get; set; }
    
    /// <summary>
    /// With 1, ++currentFrame reaches 1 every frame, so Resolve runs each frame. With 3 it would
    /// run every third frame.
    /// </summary>
    private const int framesToResolve = 1;
    
    private int currentFrame;
    
    private readonly HashSet<Building> buildings = new HashSet<Building>();
    
    private readonly HashSet<Warrior> attackers = new HashSet<Warrior>();
    private readonly HashSet<Warrior> defenders = new HashSet<Warrior>();

    public void AddBuilding(Building building)
    {
        buildings.Add(building);
    }

    public void RemoveBuilding(Building building)
    {
        buildings.Remove(building);
    }

    /// <summary>
    /// Returns a new list, so callers can add or remove buildings while they iterate over it.
    /// </summary>
    public IEnumerable<Building> Buildings => buildings.ToList();

    public void RemoveAttacker(Warrior attacker)
    {
        attackers.Remove(attacker);

        // Once no attackers remain, the defence ends, and each defender moves into a fresh army
        // and loses its defend area.
        if (attackers.Count == 0)
        {
            Attacked = false;

            Army army = new GameObject("Army").AddComponent<Army>();
            army.OwnerID = Owner.ID;

            foreach (Warrior warrior in defenders)
            {
                army.AddWarrior(warrior);
                warrior.Army = army;
                warrior.DefendArea = null;
            }

            army.Idle = false;
        }
    }
    
    public void AddAttacker(Warrior attacker)
    {
        // Only the first attacker of an attack sets up the defence. Later attackers are just added
        // to the set.
        if (!Attacked)
        {
            Attacked = true;

            foreach (BattleDwelling battleDwelling in 
                buildings
                    .Select(b => b.gameObject.GetComponent<BattleDwelling>())
                    .Where(d => d != null))
            {
                battleDwelling.SendDefend(this);
            }

            Owner.ArmyGathering.Defend(this);

            foreach (Warrior warrior in FindObjectsOfType<Warrior>()
                .Where(w => w.Owner == Owner && w.Gathering != null))
            {
                warrior.Gathering = null;
                warrior.DefendArea = this;
            }

            // The gathering's potential unit count is zeroed after its warriors have been
            // reassigned to defend this area.
            Owner.ArmyGathering.PotentialUnits = 0;
        }

        attackers.Add(attacker);
    }
    
    public void AddDefender(Warrior defender)
    {
        defenders.Add(defender);
    }
    
    public void RemoveDefender(Warrior defender)
    {
        defenders.Remove(defender);
    }
    
    private void Update()
    {
        if (Attacked && ++currentFrame == framesToResolve)
        {
            currentFrame = 0;
            Resolve();
        }
    }
    
    private void Resolve()
    {
        foreach (Warrior attacker in attackers)
        {
            // Each attacker targets the building nearest to it by Utils.Distance. First() throws
            // if no buildings remain.
            attacker.Target = buildings.OrderBy(b => Utils.Distance(b, attacker))
                .First();
        }
        
        foreach (Warrior defender in defenders)
        {
            // Each defender targets the attacker nearest to it.
            defender.Target = attackers.OrderBy(a => Utils.Distance(defender, a))
                .First();
        }
    }
}
