/*
 * Starts hosts from the main menu and drives them with typed commands (click, press, move, wait),
 * then checks the race choice, the tutorial start, the HUD texts and camera dragging. Other test
 * classes import Start and StartMatch, so StartMatch puts each of their tests into a fresh match
 * as Orcs against Human.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu, the player's state and the camera as a player uses them: typed commands to the
/// host, from its start.
/// </summary>
public class MenuAndViewTests
{
    /// <summary>
    /// Each call builds a new host that writes to an in-memory writer nothing reads, then runs the
    /// commands in the order given.
    /// </summary>
    internal static Host Start(params string[] commands)
    {
        var host = new Host(new StringWriter());
        foreach (var command in commands)
            host.Run(command);
        return host;
    }

    internal static Host StartMatch(params string[] commands)
    {
        // The closing wait of 0.1 seconds lets the Main scene load before the caller's commands
        // run.
        var host = Start("click SingleGame", "click OrcsCard", "click StartGame", "wait 0.1");
        foreach (var command in commands)
            host.Run(command);
        return host;
    }

    [Fact]
    public void MainMenuStartsAMatchWithTheChosenRaceAndTheTutorial()
    {
        var host = Start("click SingleGame", "click OrcsCard");
        // The card not chosen is dimmed to a grey of value 0.7, and the chosen one stays white.
        Assert.Equal(Color.HSVToRGB(0, 0, 0.7f), host.Find("HumanCard").GetComponent<Image>().color);
        Assert.Equal(Color.white, host.Find("OrcsCard").GetComponent<Image>().color);

        host.Run("click StartGame");
        host.Run("wait 0.1");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(Race.Orcs, Game.CurrentGame.Players[0].Race);
        Assert.Equal(Race.Human, Game.CurrentGame.Players[1].Race);
        Assert.Equal("Orcs_Ancient_Main", host.Find("Main").GetComponentInChildren<SpriteRenderer>().sprite.name);

        host = Start("click StartTutorial", "wait 0.1");
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Assert.Equal("Hint_0", host.Find("Hint").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void PlayerStateShowsTheValuesAsTheyChange()
    {
        var host = StartMatch();
        // The order is gold, food, level, unit count.
        Assert.Equal(("300", "500", "1", "0"), Texts(host));

        // The main building buys a worker every five seconds.
        host.Run("wait 5.1");
        var player = Game.CurrentGame.Players[0];
        Assert.True(player.Gold < 300);
        Assert.Equal((player.Gold.ToString(), "500", "1", "0"), Texts(host));
    }

    static (string, string, string, string) Texts(Host host) =>
        (host.Find("GoldText").GetComponent<Text>().text, host.Find("FoodText").GetComponent<Text>().text,
         host.Find("LevelText").GetComponent<Text>().text, host.Find("UnitCountText").GetComponent<Text>().text);

    [Fact]
    public void DraggingScrollsTheViewEasedWithinItsBorders()
    {
        // Dragging 300 pixels to the left first leaves the camera part way, between -499 and -201,
        // and easing then settles it at -200. The long drag the other way stops at the border,
        // -850.
        var host = StartMatch("press 1000 500", "move 700 500");
        var camera = host.Find("Camera").transform;
        var first = camera.position.x;
        Assert.InRange(first, -499f, -201f);

        host.Run("wait 3");
        Assert.Equal(-200f, camera.position.x, 1);

        host.Run("press 100 500");
        host.Run("move 1900 500");
        host.Run("wait 5");
        Assert.Equal(-850f, camera.position.x, 1);
    }
}
