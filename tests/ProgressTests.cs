/*
 * Drives whole matches to check the epoch upgrade, the computer player's economy and attack, and
 * the tutorial's hint sequence. Matches come from StartMatch and With, and With also places a
 * confirmed farm at x -900. Progress is read from the player objects, the scene's objects and the
 * sprite name of the hint image.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static EconomyTests;
using static MenuAndViewTests;

/// <summary>
/// The epoch upgrade, the computer opponent and the tutorial.
/// </summary>
public class ProgressTests
{
    static Player Me => Game.CurrentGame.Players[0];

    [Fact]
    public void ChoosingAnEpochUpdatesBuildingsLevelAndBuildMenuAndWorkersGoOn()
    {
        // The farm gets two workers before the epoch menu opens, so they are at work when the main
        // building is replaced.
        var host = With("Food", "wait 8", "click Food#2", "click FarmAdd", "click FarmAdd", "click FarmAccept", "wait 2", "click UpdateEpoch");
        Assert.True(host.Find("Orcs_2_1").activeInHierarchy && host.Find("Orcs_2_2").activeInHierarchy);
        host.Run("click CloseEpochMenu");
        // Closing the menu hides its choices and upgrades nothing, so the level stays 1.
        Assert.Throws<System.ArgumentException>(() => host.Find("Orcs_2_1"));
        Assert.Equal(1, Me.Level);

        var oldMain = Me.MainBuilding;
        host.Run("click UpdateEpoch");
        host.Run("click Orcs_2_2");
        // Choosing the second line gives the epoch path Orcs/Iron and the level text 2. It
        // replaces the main building with a new object, and the old one is detected by its == null
        // comparison.
        Assert.Equal(("Orcs/Iron", "2"), (Me.Epoch.Path, host.Find("LevelText").GetComponent<Text>().text));
        Assert.True(oldMain == null);
        Assert.Equal("Orcs_Iron_Main", Me.MainBuilding.GetComponentInChildren<SpriteRenderer>().sprite.name);
        // Once the upgrade is taken, the UpdateEpoch button is gone; RulesTests shows that no
        // epoch follows a second-age one.
        Assert.Throws<System.ArgumentException>(() => host.Find("UpdateEpoch"));
        Assert.Throws<System.ArgumentException>(() => host.Find("Orcs_2_2"));
        host.Run("click BuildingButton");
        var panel = host.Find("BuildingPanel").transform;
        // Child 2 is Military, by the panel order Food, Mine, Military, Archery, Mage.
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
        // The two workers from before plus the one just added.
        Assert.Equal(3, Me.UnitCount);
    }

    [Fact]
    public void ComputerPaysForItsBuildingsThenSendsWorkersAndFightersAndAttacks()
    {
        var host = StartMatch();
        var bot = Game.CurrentGame.Players[1];
        // The computer starts with its buildings already placed and paid for, so its gold and food
        // are below the 300 and 500 you start with.
        Assert.Equal((220, 320), (bot.Gold, bot.Food));
        Assert.Equal(new Vector2(749.6806f, -225.9607f), (Vector2)host.Find("Archery").transform.position);
        Assert.Equal(6, bot.PlayerArea.Buildings.Count());

        // Its turns, from ten seconds on: the early help, idle workers to the farms, fighters out.
        host.Run("wait 9.9");
        var changes = new System.Collections.Generic.List<int>();
        int gold = bot.Gold, food = bot.Food;
        // The handlers are set only after 9.9 seconds. They record each change as a difference
        // from the last value, over the 0.2-second window around the ten-second mark, and the
        // first two are +15 and +60.
        bot.OnGoldChanged = v => { changes.Add(v - gold); gold = v; };
        bot.OnFoodChanged = v => { changes.Add(v - food); food = v; };
        host.Run("wait 0.2");
        Assert.Equal(new[] { 15, 60 }, changes.Take(2));
        host.Run("wait 5");
        Assert.True(Object.FindObjectsOfType<Farm>().Where(f => f.GetComponent<Building>().Owner == bot).Sum(f => f.CurrentUnits) > 0);
        Assert.True(bot.ArmyGathering.PotentialUnits > 0);

        // A full rally point becomes an army, its rows no wider than the rally point's grid, that
        // marches into your area, led by its front warrior.
        Army army = null;
        // Polls once a second, up to 200 times, until the computer has an army; SingleOrDefault
        // throws if it has more than one.
        for (var t = 0; t < 200 && army == null; t++)
        {
            host.Run("wait 1");
            army = Object.FindObjectsOfType<Army>().SingleOrDefault(a => a.Owner == bot);
        }
        // Each column of the rally point's grid gives one distinct local x, so no row is wider
        // than Size.x.
        Assert.Equal(bot.ArmyGathering.Size.x, army.Warriors.Select(w => w.transform.localPosition.x).Distinct().Count());
        // The army's position is that of its leftmost warrior, the one in front on the way toward
        // your area.
        Assert.Equal(army.Warriors.Min(w => w.transform.position.x), army.Position.x);
        for (var t = 0; t < 200 && !Me.PlayerArea.Attacked; t++)
            host.Run("wait 1");
        Assert.True(Me.PlayerArea.Attacked);
    }

    [Fact]
    public void TutorialHintsComeInOrderEachWaitingForItsAction()
    {
        // The tutorial holds the camera at -620, and the drag that follows leaves it there.
        var host = Start("click StartTutorial", "wait 0.1");
        string Hint() => host.Find("Hint").GetComponent<Image>().sprite.name;
        var camera = host.Find("Camera").transform;
        Assert.Equal(("Hint_0", -620f), (Hint(), camera.position.x));
        host.Run("press 960 500");
        host.Run("move 700 500");
        host.Run("wait 1");
        Assert.Equal(-620f, camera.position.x);

        host.Run("click BuildingButton");
        Assert.Equal("Hint_1", Hint());
        host.Run("click Military");
        // While Hint_1 shows, the Military button creates no ghost.
        Assert.Throws<System.ArgumentException>(() => host.Find("Military#2"));
        // Places a building at the given screen x with the same steps as With, then closes the
        // menu; afterwards the confirmed building is clicked by its bare name.
        void Place(string building, int x)
        {
            foreach (var command in new[] { $"click {building}", $"move {x} 300", "wait 1", $"click {building}", $"click {building}", "click Confirm", "press 960 700" })
                host.Run(command);
        }
        Place("Food", 960);
        Assert.Equal("Hint_2", Hint());
        host.Run("click Food");
        Assert.Equal("Hint_3", Hint());
        host.Run("wait 10");
        host.Run("click FarmAdd");
        host.Run("click FarmCancel");
        host.Run("click FarmAccept");
        // FarmCancel undoes the add, so accepting assigns no worker and the hint stays.
        Assert.Equal("Hint_3", Hint());
        host.Run("click FarmAdd");
        host.Run("click FarmAccept");
        Assert.Equal("Hint_4", Hint());

        host.Run("click BuildingButton");
        Place("Military", 1200);
        Assert.Equal("Hint_5", Hint());
        host.Run("click Military");
        host.Run("click BattleAccept");
        Assert.Equal("Hint_6", Hint());
        host.Run("wait 5");
        host.Run("click RallyPoint");
        // After five seconds the rally point opens without advancing the hint. After seven more,
        // opening it shows Hint_7 and sets the time scale to 0.
        Assert.Equal("Hint_6", Hint());
        host.Run("wait 7");
        host.Run("click RallyPoint");
        Assert.Equal(("Hint_7", 0f), (Hint(), Time.timeScale));
        // The frozen game holds its walkers too.
        var units = Object.FindObjectsOfType<Unit>();
        var positions = units.Select(u => u.transform.position).ToArray();
        host.Run("wait 1");
        Assert.Equal(positions, units.Select(u => u.transform.position));
        host.Run("click GatheringExit");
        Assert.True(host.Find("Matrix").activeInHierarchy);
        host.Run("click SetDefault");
        host.Run("click GatheringConfirm");
        // Confirming the army restores a time scale of 1 and moves on to Hint_8.
        Assert.Equal(("Hint_8", 1f), (Hint(), Time.timeScale));

        host.Run("wait 3.1");
        // After 3.1 seconds the hint is gone, the computer player is active and the camera is
        // free.
        Assert.Throws<System.ArgumentException>(() => host.Find("Hint"));
        Assert.True(host.Find("Bot").activeSelf);
        Assert.False(ControllerCore.Current.CameraMove.Locked);
    }
}
