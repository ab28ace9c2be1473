using System.Linq;
using UnityEngine;
using Xunit;
using static MenuAndViewTests;

/// <summary>
/// Building, training and workers as a player does them in the Main scene, with the mistakes their
/// code refuses.
/// </summary>
public class EconomyTests
{
    static Player Me => Game.CurrentGame.Players[0];

    /// <summary>
    /// A match with one of your buildings placed at x -900, confirmed, the build menu closed.
    /// </summary>
    internal static Host With(string building, params string[] commands) =>
        StartMatch(new[] { "click BuildingButton", $"click {building}#2", "move 910 300", "wait 2",
            $"click {building}#2", $"click {building}#2", "click Confirm", "press 960 700" }.Concat(commands).ToArray());

    [Fact]
    public void BuildMenuHoldsYourBuildingsAndClosesOnAPressAbove()
    {
        var host = StartMatch("click Main", "click BuildingButton");
        Assert.False(host.Find("BuildingButton") == null);
        Assert.Throws<System.ArgumentException>(() => host.Find("BuildingPanel"));

        host.Run("click DwellingExit");
        host.Run("click BuildingButton");
        var panel = host.Find("BuildingPanel").transform;
        Assert.Equal(new[] { "Food", "Mine", "Military", "Archery", "Mage" },
            Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).name));
        host.Run("press 960 100");
        Assert.True(panel.gameObject.activeSelf);
        host.Run("press 960 700");
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(ControllerCore.Current.InMenu);
    }

    [Fact]
    public void PlacingABuildingShowsItsStateAndConfirmActivatesItForFiftyGold()
    {
        // The camera follows the ghost to its left border (-850): screen x 910 is then x -900.
        var host = StartMatch("click BuildingButton", "click Food#2", "move 910 300", "wait 2");
        var food = host.Find("Food#2");
        Assert.Equal(-900f, food.transform.position.x, 0);
        Assert.Equal(-240f, food.transform.position.y);
        Assert.Equal(Color.green, food.GetComponentInChildren<SpriteRenderer>().color);
        host.Run("click Food#2");
        host.Run("click Food#2");
        Assert.Equal(Color.yellow, food.GetComponentInChildren<SpriteRenderer>().color);
        host.Run("click Confirm");
        Assert.Equal(250, Me.Gold);
        Assert.True(food.GetComponent<Building>().enabled && food.GetComponent<Farm>().enabled);

        // Over that building the next ghost is red and a click doesn't make it wait.
        host.Run("click Mine#2");
        host.Run("move 910 240");
        host.Run("wait 0.1");
        var ghost = host.Find("Mine#2").GetComponent<Building>();
        var mine = ghost.GetComponentInChildren<SpriteRenderer>();
        Assert.Equal(Color.red, mine.color);
        host.Run("click Mine#2");
        host.Run("click Mine#2");
        Assert.Equal(Color.red, mine.color);

        // Below it, clear of buildings, it is red over the farm's path and green beside it.
        host.Run("move 1010 0");
        host.Run("wait 0.1");
        Assert.Contains(Me.Grid.Paths.Single(), n => ghost.Bounds.Contains(n));
        Assert.Equal(Color.red, mine.color);
        host.Run("move 600 0");
        host.Run("wait 0.1");
        Assert.Equal(Color.green, mine.color);

        // Cancel on the confirmation, and the destroy button, remove the ghost; with 50 gold a
        // building button does nothing.
        host.Run("click Mine#2");
        host.Run("click Mine#2");
        Assert.Equal(Color.yellow, mine.color);
        host.Run("click Cancel");
        Assert.True(mine == null);
        host.Run("click Mine#2");
        var second = host.Find("Mine#2");
        Assert.NotNull(second.GetComponent<BuildingObject>());
        host.Run("click DestroyBuilding");
        Assert.True(second == null);

        // A Food at x -480 leaves the rally point's cell free, so a Military still finds its path.
        foreach (var command in new[] { "click Food#2", "move 1180 100", "click Food#3", "click Food#3", "click Confirm",
            "press 960 700", "click BuildingButton", "click Military#2", "move 900 800", "click Military#2",
            "click Military#2", "click Confirm" })
            host.Run(command);
        Assert.Equal(150, Me.Gold);
        Assert.Equal(-480f, host.Find("Food#4").transform.position.x, 0);
        Assert.True(host.Find("Military#3").GetComponent<Building>().enabled);
        Me.Gold = 50;
        host.Run("click Food#2");
        Assert.True(host.Find("BuildingPanel").activeSelf);
    }

    [Fact]
    public void TrainingBuysUnitsAndItsButtonsActOnTheClickedDwellingOnly()
    {
        var host = StartMatch("wait 5");
        Assert.Equal("Units: 1/5", host.Find("Label#3").GetComponent<TextMesh>().text);
        Assert.Equal(280, Me.Gold);

        host.Run("click Main");
        host.Run("click StopTraining");
        host.Run("wait 10");
        Assert.Equal(1, Me.MainBuilding.GetComponent<MainBuilding>().UnitCount);
        Assert.True(Game.CurrentGame.Players[1].MainBuilding.GetComponent<MainBuilding>().DwellActive);

        host.Run("click Main");
        host.Run("click StartTraining");
        host.Run("wait 5");
        Assert.Equal("Units: 2/5", host.Find("Label#3").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void WorkersCarryTheFarmsFoodHomeAgainAndAgain()
    {
        var host = With("Food", "wait 8", "click Food#2", "click FarmAccept");
        Assert.True(host.Find("FarmAccept").activeSelf);

        host.Run("click FarmAdd");
        host.Run("click FarmAdd");
        host.Run("click FarmAdd");
        Assert.Equal("2/2", host.Find("FarmCount").GetComponent<UnityEngine.UI.Text>().text);
        host.Run("click FarmAccept");
        Assert.Throws<System.ArgumentException>(() => host.Find("FarmAccept"));

        host.Run("wait 30");
        Assert.Equal(2, Me.UnitCount);
        // Two workers eat 2 food a second and bring 20 a trip.
        Assert.True(Me.Food > 500 + 20 * 3 - 2 * 30, $"food {Me.Food}");
        Assert.Equal("Units: 2/5", host.Find("Label#10").GetComponent<TextMesh>().text);
    }
}
