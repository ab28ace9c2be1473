/*
 * Moves a group of warriors as one body toward the enemy side. It registers the group with the
 * game's battle resolver and hands each warrior to the enemy player's area once the front warrior
 * comes within 150 units of that area. While the resolver marks the army as fighting, both
 * movement and the area check pause, and clearing that flag releases every warrior's target. The
 * army destroys its own game object when it empties or breaks up, and it unregisters from the
 * resolver first so that no enemy keeps aiming at its warriors.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class Army : IOwnable
{
    public bool Started;
    private bool idle = true;
    private bool fighting;
    private float speed;
    private float direction;
    private readonly HashSet<Warrior> warriors = new HashSet<Warrior>();

    public bool Idle
    {
        get { return idle; }
        set
        {
            // Marching speed is the slowest warrior's speed, so the group keeps formation; the
            // owner's direction is captured again on every change.
            if (!value)
                speed = warriors.Min(w => w.Speed);
            idle = value;
            direction = Owner.Direction;
        }
    }

    public bool Fighting
    {
        get { return fighting; }
        set
        {
            fighting = value;
            if (!fighting)
            {
                foreach (var w in warriors)
                    w.Target = null;
            }
        }
    }

    public IEnumerable<Warrior> Warriors
    {
        get { return warriors; }
    }

    /// <summary>
    /// The warrior furthest toward the enemy, i.e. the highest x when moving right.
    /// </summary>
    public Vector2 Position
    {
        get
        {
            var pos = warriors.Select(w => w.transform.position);
            var orderedPos = Owner.Direction > 0 ? pos.OrderByDescending(p => p.x) : pos.OrderBy(p => p.x);
            return orderedPos.First();
        }
    }

    public void AddWarrior(Warrior unit)
    {
        // Replaces the given warrior with a fresh copy from the factory and destroys the original,
        // which no longer counts as one of the owner's units.
        var newUnit = UnitFactory.GetUnit(unit.name, Owner, unit.transform.position).GetComponent<Warrior>();
        newUnit.transform.parent = transform;
        newUnit.Army = this;
        warriors.Add(newUnit);
        Destroy(unit.gameObject);
        Owner.UnitCount--;
    }

    public void RemoveWarrior(Warrior unit)
    {
        warriors.Remove(unit);
        unit.transform.parent = null;
        if (warriors.Count == 0)
        {
            Game.CurrentGame.BattleResolver.RemoveArmy(this);
            Destroy(gameObject);
        }
    }


    private void Start()
    {
        // Armies placed with Started set adopt their child warriors, which AddWarrior swaps for
        // factory copies, and then set off at once.
        if (Started)
        {
            foreach (var w in GetComponentsInChildren<Warrior>())
                AddWarrior(w);
            Idle = false;
        }
        Game.CurrentGame.BattleResolver.AddArmy(this);
        // The check is built once. When moving right it compares against the second player's area
        // left edge minus 150, so an edge at 1000 triggers past x 850. Otherwise it compares
        // against the first player's right edge plus 150.
        inEnemyArea = Owner.Direction > 0
            ? (System.Func<bool>) (() => Position.x > Game.CurrentGame.Players[1].Area.Min.x - 150)
            : () => Position.x < Game.CurrentGame.Players[0].Area.Max.x + 150;
    }

    private void Update()
    {
        if (Fighting)
            return;
        // Direction gives the sign of travel: with speed 40, direction -1 and a 0.02 s frame, the
        // army moves 0.8 units left.
        if (!idle)
            transform.position += speed*direction*Time.deltaTime*Vector3.right;
        if (inEnemyArea())
            Break();
    }

    private void Break()
    {
        var area = Owner.Enemy.PlayerArea;
        foreach (var w in warriors)
        {
            w.gameObject.transform.parent = null;
            area.AddAttacker(w);
            w.Army = null;
            w.AttackArea = area;
        }
        Game.CurrentGame.BattleResolver.RemoveArmy(this);
        Destroy(gameObject);
    }

    private System.Func<bool> inEnemyArea;

    public static float Distance(Army a, Army b)
    {
        return (a.Position - b.Position).magnitude;
    }
}
