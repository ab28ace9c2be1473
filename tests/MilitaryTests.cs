using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EconomyTests;

/// <summary>
/// Jobs 8 to 11 and 2 as a player does them in the Main scene, with the mistakes their code refuses.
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

        // Set default fills the right column; saved, the cells stay over Exit.
        host.Run("click SetDefault");
        Assert.Equal(new[] { 5, 10, 15, 20, 25 }.Select(i => 1), new[] { 5, 10, 15, 20, 25 }.Select(i => host.Find($"Cell#{i}").transform.childCount));
        host.Run("click Save");
        host.Run("click GatheringExit");
        Assert.False(ControllerCore.Current.InMenu);
        host.Run("click RallyPoint");
        Assert.Equal(1, host.Find("Cell#5").transform.childCount);

        host.Run("click GatheringConfirm");
        var army = Object.FindObjectsOfType<Army>().Single(a => a.Owner == Me);
        Assert.Equal(5, army.Warriors.Count());
        Assert.Equal(0, Me.ArmyGathering.CurrentUnits);
        Assert.True(army.Idle);
        var y = army.transform.position.y;
        host.Run("click RowUp");
        Assert.Equal(y + 108, army.transform.position.y);
        host.Run("click ArmyConfirm");
        var x = army.Position.x;
        host.Run("wait 1");
        Assert.True(army.Position.x > x + 50);
    }
}
