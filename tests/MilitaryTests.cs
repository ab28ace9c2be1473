using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EconomyTests;

/// <summary>
/// Fighters, the formation, battle, attack and defence, and the game's end as a player meets them in
/// the Main scene, with the mistakes their code refuses.
/// </summary>
public class MilitaryTests
{
    static Player Me => Game.CurrentGame.Players[0];

    static string Text(Host host, string name) =>
        host.Find(name).GetComponent<Text>()?.text ?? host.Find(name).GetComponent<TextMesh>().text;

    /// <summary>
    /// Your main building trains no workers, so a Military building at x -900 gets its five warriors
    /// in 28 seconds.
    /// </summary>
    static Host WithWarriors(params string[] commands) =>
        With("Military", new[] { "click Main", "click StopTraining", "wait 28" }.Concat(commands).ToArray());

    [Fact]
    public void FightersGoToTheRallyPointAsFarAsItHasRoomAndLineUp()
    {
        var host = WithWarriors("click Military");
        Assert.Throws<System.ArgumentException>(() => host.Find("BattlePanel"));

        Me.ArmyGathering.MaxUnits = 3;
        host.Run("click Military#2");
        Assert.Equal(("120", "30", "5", "1"), (Text(host, "BattleHealth"), Text(host, "BattleGold"), Text(host, "BattleAttack"), Text(host, "BattleArmor")));
        Assert.True(host.Find("StopTraining").activeSelf);
        Assert.Throws<System.ArgumentException>(() => host.Find("DwellingExit"));

        host.Run("click BattleAccept");
        host.Run("wait 12");
        Assert.Equal(3, Me.ArmyGathering.CurrentUnits);
        Assert.Equal(3, Object.FindObjectsOfType<Warrior>().Count(w => w.Owner == Me));
        Assert.Equal("Unit count:\nMilitary:3\n", Text(host, "Label"));
        var rows = Me.ArmyGathering.Warriors.Select(w => w.transform.position).OrderBy(p => p.y).ToArray();
        Assert.Equal(new[] { -280f, -270f, -260f }, rows.Select(p => (float)System.Math.Round(p.y)));
        Assert.All(rows, p => Assert.InRange(p.x, -353f, -347f));
    }

    [Fact]
    public void FormationGridMakesAnArmyThatMovesRowsAndMarches()
    {
        var host = WithWarriors("click RallyPoint");
        Assert.Throws<System.ArgumentException>(() => host.Find("Matrix"));

        host.Run("click Military#2");
        host.Run("click BattleAccept");
        host.Run("wait 12");
        host.Run("click RallyPoint");
        host.Run("wait 1");
        Assert.Equal(-400f, host.Find("Camera").transform.position.x);

        // An icon dragged onto the lower left cell, then Clear.
        host.Run("click Military#3");
        host.Run("move 835 120");
        host.Run("click Military#4");
        Assert.Equal("Military: 4", Text(host, "UnitTypeCount").Trim());
        Assert.Equal(1, host.Find("Cell").transform.childCount);
        host.Run("click Clear");
        Assert.Equal("Military: 5", Text(host, "UnitTypeCount").Trim());
        Assert.Equal(0, host.Find("Cell").transform.childCount);
        host.Run("click GatheringConfirm");
        Assert.True(host.Find("Matrix").activeInHierarchy);

        // Set default fills the right column, over an icon placed there by hand; saved, the cells
        // and what is left to place stay over Exit.
        host.Run("click Military#3");
        host.Run("move 1085 120");
        host.Run("click Military#4");
        host.Run("click SetDefault");
        Assert.Equal(new[] { 5, 10, 15, 20, 25 }.Select(i => 1), new[] { 5, 10, 15, 20, 25 }.Select(i => host.Find($"Cell#{i}").transform.childCount));
        Assert.Equal("Military: 0", Text(host, "UnitTypeCount").Trim());
        host.Run("click Save");
        host.Run("click GatheringExit");
        Assert.False(ControllerCore.Current.InMenu);
        host.Run("click RallyPoint");
        Assert.Equal(1, host.Find("Cell#5").transform.childCount);
        Assert.Equal("Military: 0", Text(host, "UnitTypeCount").Trim());

        // A fighter of a type not yet counted joins while the menu is open.
        Me.ArmyGathering.Visit(UnitFactory.GetUnit("OrcsArcher", Me, Me.ArmyGathering.transform.position).GetComponent<Warrior>());
        Assert.Equal("Military: 0\nArcher: 1", Text(host, "UnitTypeCount").Trim());

        host.Run("click Save");
        host.Run("click GatheringConfirm");
        var army = Object.FindObjectsOfType<Army>().Single(a => a.Owner == Me);
        Assert.Equal(5, army.Warriors.Count());
        Assert.Equal(6, Me.UnitCount);
        Assert.Equal(1, Me.ArmyGathering.CurrentUnits);
        Assert.True(army.Idle);
        var y = army.transform.position.y;
        host.Run("click RowUp");
        Assert.Equal(y + 108, army.transform.position.y);
        host.Run("click ArmyConfirm");
        var x = army.Position.x;
        host.Run("wait 1");
        Assert.True(army.Position.x > x + 50);

        // The saved cells left with that army: the fighter left behind forms the next one.
        host.Run("click RallyPoint");
        Assert.Equal("Military: 0\nArcher: 1", Text(host, "UnitTypeCount").Trim());
        host.Run("click SetDefault");
        host.Run("click GatheringConfirm");
        Assert.Single(Object.FindObjectsOfType<Army>().Single(a => a.Owner == Me && a != army).Warriors);
    }

    /// <summary>
    /// Runs tenths of a second until the condition holds, for at most that many seconds.
    /// </summary>
    static bool Until(Host host, float seconds, System.Func<bool> condition)
    {
        for (var t = 0f; t < seconds; t += 0.1f)
        {
            if (condition())
                return true;
            host.Run("wait 0.1");
        }
        return condition();
    }

    [Fact]
    public void ArmiesInReachFightWithBlowsArrowsAndSpellsUntilOneIsGone()
    {
        var host = WithWarriors("click Military#2", "click BattleAccept", "wait 12", "click RallyPoint", "click SetDefault", "click GatheringConfirm");
        var mine = Object.FindObjectsOfType<Army>().Single(a => a.Owner == Me);
        // Out of reach while the computer's army comes on; then yours marches to meet it.
        Assert.True(Until(host, 120, () => Object.FindObjectsOfType<Army>().Any(a => a.Owner != Me && a.Position.x < 200)));
        Assert.False(mine.Fighting);

        host.Run("click ArmyConfirm");
        var warrior = mine.Warriors.First();
        var body = warrior.gameObject;
        bool arrow = false, spell = false, fought = false;
        Assert.True(Until(host, 30, () =>
        {
            fought |= mine != null && mine.Fighting;
            arrow |= Object.FindObjectsOfType<Arrow>().Any(a => a.enabled);
            spell |= Object.FindObjectsOfType<Spell>().Any(s => s.Casted);
            return warrior == null;
        }));
        Assert.Equal((true, true, true), (fought, arrow, spell));
        Assert.Contains("_Death_", body.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.True(Until(host, 3.1f, () => body == null));
        Assert.True(Until(host, 30, () => mine == null));
    }

    [Fact]
    public void AttackersMeetDefendersWhoRegroupThenAFallenMainBuildingEndsTheMatch()
    {
        var host = WithWarriors("click Military#2", "click BattleAccept", "wait 12");
        var military = Object.FindObjectsOfType<BattleDwelling>().Single(d => d.Owner == Me);
        // A computer army of six: the defenders hold, though a building is hit first.
        Game.CurrentGame.Players[1].ArmyGathering.MaxUnits = 6;
        Assert.True(Until(host, 120, () => Me.PlayerArea.Attacked));
        host.Run("wait 0.1");
        Assert.Equal(0, Me.ArmyGathering.CurrentUnits);
        Assert.Empty(Me.ArmyGathering.Warriors);
        Assert.True(Until(host, 10, () => military.UnitCount == 0));
        Assert.True(Until(host, 20, () => Object.FindObjectsOfType<TextMesh>().Any(t => t.text.StartsWith("Hp: "))));

        // No building is activated while the area is under attack.
        Me.Gold += 100;
        host.Run("click BuildingButton");
        host.Run("click Food#2");
        host.Run("move 1110 300");
        host.Run("click Food#2");
        host.Run("click Food#2");
        Assert.True(host.Find("Confirm").activeSelf);
        host.Run("click Confirm");
        var food = host.Find("Food#2");
        Assert.False(food.GetComponent<Building>().enabled);
        Assert.NotEqual(Color.yellow, food.GetComponentInChildren<SpriteRenderer>().color);
        host.Run("click DestroyBuilding");
        host.Run("press 960 700");

        Assert.True(Until(host, 60, () => !Me.PlayerArea.Attacked));
        Assert.False(Object.FindObjectsOfType<Army>().Single(a => a.Owner == Me).Idle);

        Assert.True(Until(host, 300, () => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu"));
        host.Run("wait 0.1");
        Assert.Equal($"Player {Game.Winner.Race} win!", Text(host, "GameOverText"));
        Assert.Throws<System.ArgumentException>(() => host.Find("SingleGame"));
        host.Run("click Restart");
        Assert.Throws<System.ArgumentException>(() => host.Find("GameOverMenu"));
        Assert.True(host.Find("SingleGame").activeSelf);
    }
}
