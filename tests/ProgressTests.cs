using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EconomyTests;
using static MenuAndViewTests;

/// <summary>
/// Jobs 12, 14 and 15: the epoch upgrade, the computer opponent and the tutorial.
/// </summary>
public class ProgressTests
{
    static Player Me => Game.CurrentGame.Players[0];

    [Fact]
    public void ChoosingAnEpochUpdatesBuildingsLevelAndBuildMenuAndWorkersGoOn()
    {
        var host = With("Food", "wait 8", "click Food#2", "click FarmAdd", "click FarmAdd", "click FarmAccept", "wait 2", "click UpdateEpoch");
        Assert.True(host.Find("Orcs_2_1").activeInHierarchy && host.Find("Orcs_2_2").activeInHierarchy);
        host.Run("click CloseEpochMenu");
        Assert.Throws<System.ArgumentException>(() => host.Find("Orcs_2_1"));
        Assert.Equal(1, Me.Level);

        var oldMain = Me.MainBuilding;
        host.Run("click UpdateEpoch");
        host.Run("click Orcs_2_2");
        Assert.Equal(("Orcs/Iron", "2"), (Me.Epoch.Path, host.Find("LevelText").GetComponent<Text>().text));
        Assert.True(oldMain == null);
        Assert.Equal("Orcs_Iron_Main", Me.MainBuilding.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.Throws<System.ArgumentException>(() => host.Find("UpdateEpoch"));
        Assert.Throws<System.ArgumentException>(() => host.Find("Orcs_2_2"));
        host.Run("click BuildingButton");
        var panel = host.Find("BuildingPanel").transform;
        Assert.Equal("Orcs_Iron_Military", panel.GetChild(2).GetComponent<Image>().sprite.name);
        host.Run("press 960 700");

        // The workers bank at the new main building, and the farm takes more from it.
        var food = Me.Food;
        host.Run("wait 12");
        Assert.True(Me.Food > food);
        host.Run("click Food#2");
        host.Run("click FarmAdd");
        host.Run("click FarmAccept");
        host.Run("wait 0.1");
        Assert.Equal(3, Me.UnitCount);
    }
}
