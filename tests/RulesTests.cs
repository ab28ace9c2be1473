/*
 * Checks the grid's pathfinding and area exclusion, the player's change events, the order of
 * epochs, damage and death, the cells a building blocks, spell targeting and farm queueing,
 * working on the objects directly rather than through menus. Parallel test runs are turned off for
 * the whole assembly, because every test drives the same static game state, such as
 * Game.CurrentGame and Time.timeScale.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules the game rests on, below the scenes: the grid's pathfinder and the player's values.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// A 200 by 100 area from the origin; each test builds its own.
    /// </summary>
    static MapGrid Grid() => new MapGrid(new Bounds2D(new Vector2(0, 0), new Vector2(200, 100)), 10);

    [Fact]
    public void PathGoesAroundAnExcludedAreaAndNotThroughAClosedWall()
    {
        var grid = Grid();
        var block = new Bounds2D(new Vector2(90, 0), new Vector2(110, 80));
        // The block spans y 0 to 80 between x 90 and 110, so the only way from left to right
        // passes above y 80.
        grid.ExcludeArea(block);

        Assert.True(grid.Pathfinder.FindPath(new Vector2(15, 15), new Vector2(185, 15)));
        var path = grid.Pathfinder.Path;
        Assert.Equal(new Vector2(15, 15), path.First.Value);
        Assert.Equal(new Vector2(185, 15), path.Last.Value);
        Assert.DoesNotContain(path, p => block.Contains(p));
        Assert.Contains(path, p => p.y > 80);
        // A successful FindPath stores that same Path object in Paths.
        Assert.Same(path, grid.Paths.Single());

        // The wall closed to the top: no path, and the paths found so far stay as they were.
        grid.ExcludeArea(new Bounds2D(new Vector2(90, 80), new Vector2(110, 100)));
        Assert.False(grid.Pathfinder.FindPath(new Vector2(15, 15), new Vector2(185, 15)));
        Assert.Single(grid.Paths);

        // Including the area again opens the way.
        grid.IncludeArea(block);
        // Only the lower block is included again; the top piece stays excluded, so the path runs
        // below it.
        Assert.True(grid.Pathfinder.FindPath(new Vector2(15, 15), new Vector2(185, 15)));
    }

    [Fact]
    public void PathIsRefusedFromABlockedStartOrOutsideTheGrid()
    {
        var grid = Grid();
        grid.ExcludeArea(new Bounds2D(new Vector2(0, 0), new Vector2(20, 20)));
        // (5, 5) lies in the excluded corner, and the second call's end, x 250, is past the grid's
        // width of 200.
        Assert.False(grid.Pathfinder.FindPath(new Vector2(5, 5), new Vector2(150, 50)));
        Assert.False(grid.Pathfinder.FindPath(new Vector2(150, 50), new Vector2(250, 50)));
    }

    [Fact]
    public void OverlappingExcludedAreasFreeACellOnlyWhenBothAreIncluded()
    {
        var grid = Grid();
        var a = new Bounds2D(new Vector2(90, 0), new Vector2(110, 100));
        // Exclusions are counted per cell. After two excludes, one include still leaves the
        // full-height wall, and the second include frees it.
        grid.ExcludeArea(a);
        grid.ExcludeArea(a);
        grid.IncludeArea(a);
        Assert.False(grid.Pathfinder.FindPath(new Vector2(15, 15), new Vector2(185, 15)));
        grid.IncludeArea(a);
        Assert.True(grid.Pathfinder.FindPath(new Vector2(15, 15), new Vector2(185, 15)));
    }

    [Fact]
    public void PlayerValuesRaiseTheirEvents()
    {
        // A new player's values start at 0, so subtracting 30 food reports -30; each handler
        // receives the new value.
        var player = new Player();
        int gold = 0, food = 0, level = 0, units = 0;
        player.OnGoldChanged = v => gold = v;
        player.OnFoodChanged = v => food = v;
        player.OnLevelChanged = v => level = v;
        player.OnUnitCountChanged = v => units = v;

        player.Gold = 120;
        player.Food -= 30;
        player.Level = 2;
        player.UnitCount++;

        Assert.Equal((120, -30, 2, 1), (gold, food, level, units));
    }

    [Fact]
    public void NextEpochsAreTheLinesOfTheNextAgeAndNoneAfterTheLast()
    {
        // From age 1 the next epochs are its two second-age lines, and a second-age line has none
        // after it.
        var next = Epoch.GetNextEpoches(new Epoch(Race.Orcs, 1, 1)).ToArray();
        Assert.Equal(new[] { "Orcs/Bronze", "Orcs/Iron" }, next.Select(e => e.Path));
        Assert.Empty(Epoch.GetNextEpoches(next[0]));
    }

    static Unit Unit(string name, Player owner, float x)
    {
        var unit = UnitFactory.GetUnit(name, owner, new Vector3(x, 0, 0));
        // One frame runs after spawning, before callers check the unit, for example the unit count
        // that follows.
        EngineLoop.RunFrame();
        return unit;
    }

    [Fact]
    public void ArmourTakesFromEachHitAndAUnitDiesOnce()
    {
        MenuAndViewTests.StartMatch();
        var me = Game.CurrentGame.Players[0];
        var warrior = Unit("OrcsWarrior", me, 0);
        Assert.Equal(1, me.UnitCount);

        warrior.GetPhysicsDamage(10);
        warrior.GetMagicDamage(10);
        // The physical 10 loses one point to the warrior's armour and the magic 10 loses none: 120
        // - 9 - 10 = 101.
        Assert.Equal(120 - 9 - 10, warrior.HP);

        warrior.GetPhysicsDamage(500);
        warrior.GetPhysicsDamage(500);
        // Two lethal hits take the count from 1 to 0 and not below.
        Assert.Equal(0, me.UnitCount);
        var body = warrior.gameObject;
        EngineLoop.RunFrame();
        Assert.True(warrior == null);
        // After a frame the Unit component is gone, but its game object stays, now carrying Death.
        Assert.NotNull(body.GetComponent<Death>());

        // A hit below the armour takes nothing and adds nothing.
        var mage = Unit("OrcsMage", me, 0);
        mage.GetMagicDamage(1);
        Assert.Equal(70, mage.HP);
    }

    [Fact]
    public void AFallenBuildingFreesItsCells()
    {
        EconomyTests.With("Military");
        var me = Game.CurrentGame.Players[0];
        var building = Object.FindObjectsOfType<Building>().Single(b => b.Owner == me && b.GetComponent<BattleDwelling>() != null);
        // The cell at the centre of the building's bounds is one that the building blocks.
        var cell = me.Grid.Cell((building.Bounds.Min + building.Bounds.Max) / 2);
        Assert.False(me.Grid.IsFree(cell));

        // Damage equal to the building's HP destroys it within one frame.
        building.GetPhysicsDamage(building.HP);
        EngineLoop.RunFrame();
        Assert.True(building == null);
        Assert.True(me.Grid.IsFree(cell));
    }

    [Fact]
    public void SpellStrikesTheNearestEnemyInRangeOrIsNotCast()
    {
        MenuAndViewTests.StartMatch();
        var players = Game.CurrentGame.Players;
        var near = Unit("HumanWarrior", players[1], 100);
        var far = Unit("HumanWarrior", players[1], 60 + 100);
        // Along the x axis the caster is at 0, your warrior at 50 and the enemies at 100 and 160.
        Unit("OrcsWarrior", players[0], 50);

        Spell Cast(float range)
        {
            var spell = Object.Instantiate(Resources.Load<GameObject>("Spells/OrcsFireball")).GetComponent<Spell>();
            spell.Owner = players[0];
            spell.CasterPosition = Vector3.zero;
            spell.CasterRange = range;
            spell.Cast();
            return spell;
        }

        // A range of 90 falls short of the nearest enemy at 100, so the spell is not cast. With
        // 200 both enemies are in range, and only the nearer one loses 25 of its 130.
        Assert.False(Cast(90).Casted);
        Assert.True(Cast(200).Casted);
        Assert.Equal((130 - 25, 130), (near.HP, far.HP));
    }

    [Fact]
    public void AFarmServesOneWorkerAtATimeAndTheNextWaitsItsTurn()
    {
        EconomyTests.With("Food");
        var me = Game.CurrentGame.Players[0];
        var farm = Object.FindObjectsOfType<Farm>().Single(f => f.GetComponent<Building>().Owner == me);
        var workers = new[] { Unit("OrcsWorker", me, -900), Unit("OrcsWorker", me, -900) }.Cast<Worker>().ToArray();
        foreach (var worker in workers)
        {
            // Each worker is given the farm's path before it visits.
            worker.Path = farm.Path;
            farm.Visit(worker);
        }

        EngineLoop.RunSeconds(1.1f);
        Assert.Equal((20, 0), (workers[0].Food, workers[1].Food));
        // After 1.1 seconds the first worker holds 20 food and the second waits, inactive; one
        // second later the second has its 20.
        Assert.False(workers[1].gameObject.activeSelf);
        EngineLoop.RunSeconds(1);
        Assert.Equal(20, workers[1].Food);
    }
}
