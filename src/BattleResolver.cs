/*
 * Tracks every live army per owning player. Every FramesToTurn frames it decides which armies
 * start fighting and which enemy each warrior without a target attacks. Armies register themselves
 * on start and unregister when they are emptied or broken up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class BattleResolver : MonoBehaviour
{
    public int FramesToTurn;
    public float DistanceToAttack = 100;
    private readonly Dictionary<Player, HashSet<Army>> armiesByPlayer = new Dictionary<Player, HashSet<Army>>();
    private int framesCounts;

    public void AddArmy(Army army)
    {
        if (!armiesByPlayer.ContainsKey(army.Owner))
            armiesByPlayer.Add(army.Owner, new HashSet<Army>());
        armiesByPlayer[army.Owner].Add(army);
    }

    public void RemoveArmy(Army army)
    {
        // Before the army is dropped, enemy warriors aiming at any of its warriors lose their
        // target, so the next turn reassigns them.
        foreach (var enemyArmy in EnemyArmies(army.Owner))
        {
            foreach (var w in enemyArmy.Warriors)
            {
                if (w.Target != null && w.Target is Warrior && ((Warrior)w.Target).Army == army)
                    w.Target = null;
            }
        }
        armiesByPlayer[army.Owner].Remove(army);
    }

    private IEnumerable<Army> EnemyArmies(Player player)
    {
        return armiesByPlayer.Where(kv => kv.Key != player).SelectMany(kv => kv.Value);
    }

    public IEnumerable<Warrior> Enemies(Player player)
    {
        return EnemyArmies(player).SelectMany(a => a.Warriors);
    }

    private IEnumerable<Army> Armies
    {
        get { return armiesByPlayer.Values.SelectMany(i => i); }
    }

    private IEnumerable<Army> FightingArmies
    {
        get { return Armies.Where(a => a.Fighting); }
    }

    private IEnumerable<Army> NonFightingArmies
    {
        get { return Armies.Where(a => !a.Fighting); }
    }

    private void Update()
    {
        // With FramesToTurn at 5, Turn runs on frames 5, 10, 15 and so on.
        if (++framesCounts == FramesToTurn)
        {
            framesCounts = 0;
            Turn();
        }
    }

    private void Turn()
    {
        foreach (var army in NonFightingArmies)
        {
            // A non-fighting army joins battle only when the nearest enemy army's front position
            // lies within DistanceToAttack, which is 100 by default.
            var closestArmy = EnemyArmies(army.Owner).OrderBy(a => Army.Distance(a, army)).FirstOrDefault();
            if (closestArmy != null && Army.Distance(closestArmy, army) <= DistanceToAttack)
                army.Fighting = true;
        }
        foreach (var army in FightingArmies)
        {
            // Only warriors without a target get one: the nearest enemy warrior from any army. If
            // no enemy warrior exists, the army leaves the fighting state, which also clears its
            // warriors' targets.
            foreach (var warrior in army.Warriors.Where(w => w.Target == null))
            {
                var nearestEnemie = Enemies(army.Owner).OrderBy(w => Utils.Distance(warrior, w)).FirstOrDefault();
                if (nearestEnemie == null)
                {
                    army.Fighting = false;
                    break;
                }
                warrior.Target = nearestEnemie;
            }
        }
    }
}
