using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts a match: makes both players with their main building, rally point, area and grid before
/// any other script starts, numbers the buildings and ends the match.
/// </summary>
internal sealed class Game : MonoBehaviour
{
    public static Game CurrentGame;
    /// <summary>
    /// Set by the main menu; the tutorial keeps the last choice.
    /// </summary>
    public static Race[] PlayersRace = { Race.Human, Race.Orcs };
    public static Player Winner;

    public BattleResolver BattleResolver;
    public ArmyGathering[] Gatherings;
    public PlayerArea[] PlayerAreas;
    public Bounds2D[] Areas;
    public Bounds2D[] BuildingAreas;
    public Vector2[] MainBuildingPositions;
    public float GridCellSize = 10f;
    public int StartGold = 300;
    public int StartFood = 500;
    public string MenuSceneName = "Menu";

    public Player[] Players;
    public DwellingHandler OnDwellingStart;
    public FarmHandler OnFarmStart;

    private readonly List<Building> buildings = new List<Building>();

    private void Awake()
    {
        CurrentGame = this;
        Players = new Player[PlayersRace.Length];
        for (var i = 0; i < Players.Length; i++)
        {
            var race = PlayersRace[i];
            Players[i] = new Player
            {
                ID = i,
                Race = race,
                Epoch = new Epoch(race, 1, 1),
                Level = 1,
                Gold = StartGold,
                Food = StartFood,
                Direction = i == 0 ? 1 : -1,
                Rotation = new Vector3(0, i == 0 ? 0 : 180, 0),
                ArmyGathering = Gatherings[i],
                PlayerArea = PlayerAreas[i],
                Area = Areas[i],
                BuildingArea = BuildingAreas[i],
                Grid = new MapGrid(Areas[i], GridCellSize)
            };
            Gatherings[i].OwnerID = i;
            PlayerAreas[i].Owner = Players[i];
        }

        Players[0].Enemy = Players[1];
        Players[1].Enemy = Players[0];

        foreach (var player in Players)
        {
            player.MainBuilding = new BuildingCreate($"{player.Epoch.Path}/Main", MainBuildingPositions[player.ID], player).Create();
        }
    }

    /// <summary>
    /// Keeps an activated building; its ID is its place in the list.
    /// </summary>
    public void AddBuilding(Building building)
    {
        building.ID = buildings.Count;
        buildings.Add(building);
    }

    public void End(Player winner)
    {
        Winner = winner;
        SceneManager.LoadSceneAsync(MenuSceneName);
    }

    public delegate void DwellingHandler(Dwelling dwelling);

    public delegate void FarmHandler(Farm farm);
}
