/// <summary>
/// Plays as the second player. Start charges that player a fixed gold and food amount, creates the
/// five buildings of its race's Ancient set at fixed positions, and records which of them carry a
/// BattleDwelling or a Farm. A coroutine waits StartDelay and then calls Turn every TurnDelay
/// seconds for as long as the component lives. Each turn grants bonus resources while the help
/// counter allows, spreads the main building's workers over the farms, and then either re-forms a
/// full army or tops it up from every dwelling.
/// </summary>
internal class Bot : UnityEngine.MonoBehaviour
{
    public float StartDelay = 10f;
    public float TurnDelay = 5f;
    private const int maxHelpCount = 20;
    private int helpCounter;
    private Player player;
    private MainBuilding mainBuilding;
    private ArmyGathering gathering;
    /// <summary>
    /// These are the fixed world positions for the five buildings created in Start, one per prefab
    /// path.
    /// </summary>
    private readonly UnityEngine.Vector2 ArcheryPos = new UnityEngine.Vector2(749.6806f, -225.9607f);
    private readonly UnityEngine.Vector2 MagePos = new UnityEngine.Vector2(846.8569f, -239.5725f);
    private readonly UnityEngine.Vector2 MilitaryPos = new UnityEngine.Vector2(747.712f, -520f);
    private readonly UnityEngine.Vector2 FoodPos = new UnityEngine.Vector2(486.2156f, -520f);
    private readonly UnityEngine.Vector2 MinePos = new UnityEngine.Vector2(910.5711f, -491.2143f);
    private readonly System.Collections.Generic.List<Farm> farms = new System.Collections.Generic.List<Farm>();
    private readonly System.Collections.Generic.List<BattleDwelling> dwellings = new System.Collections.Generic.List<BattleDwelling>();

    public void Start()
    {
        // The bot always takes the player at index 1.
        player = Game.CurrentGame.Players[1];
        player.Gold -= 80;
        // Elves pay 160 food and every other race pays 180.
        player.Food -= player.Race == Race.Elf ? 160 : 180;
        mainBuilding = player.MainBuilding.GetComponent<MainBuilding>();
        gathering = player.ArmyGathering;
        var race = player.Race.ToString();
        // Prefab paths take the form "<Race>/Ancient/<Kind>", for example "Elf/Ancient/Archery".
        var path = $"{race}/Ancient";

        var buildings = new System.Collections.Generic.List<BuildingCreate>()
        {
            new BuildingCreate($"{path}/Archery", ArcheryPos, player),
            new BuildingCreate($"{path}/Mage", MagePos, player),
            new BuildingCreate($"{path}/Military", MilitaryPos, player),
            new BuildingCreate($"{path}/Food", FoodPos, player),
            new BuildingCreate($"{path}/Mine", MinePos, player)
        };

        // Each building is tracked by what it carries: a BattleDwelling (the three barracks) or a
        // Farm (Food and Mine).
        buildings.ForEach(c =>
        {
            var building = c.Create();
            var dwelling = building.GetComponent<BattleDwelling>();

            // A building is checked for both components separately, so one carrying both would be
            // added to both lists.
            if (dwelling != null)
            {
                dwellings.Add(dwelling);
            }
            var farm = building.GetComponent<Farm>();

            if (farm != null)
            {
                farms.Add(farm);
            }
        });

        // Buildings are created before the loop starts, so every Turn sees the filled farm and
        // dwelling lists.
        StartCoroutine(Loop());
    }

    private System.Collections.IEnumerator Loop()
    {
        yield return new UnityEngine.WaitForSeconds(StartDelay);

        while (true)
        {
            Turn();
            yield return new UnityEngine.WaitForSeconds(TurnDelay);
        }
    }

    private void Turn()
    {
        // The counter is pre-incremented, so the bonus is paid on turns 1 to 19 and then stops.
        if (++helpCounter < maxHelpCount)
        {
            player.Gold += 15;
            player.Food += player.Race == Race.Elf ? 45 : 60;
        }

        // Integer division needs at least one farm. For example, 11 workers over 2 farms gives 5
        // each, and the remaining worker stays home. Each farm also clamps the count to its own
        // free slots.
        var workersToFarm = mainBuilding.UnitCount / farms.Count;
        farms.ForEach(f => f.TrySendUnits(workersToFarm));

        // When the gathering is full, the warriors are laid out again in a fresh grid that keeps
        // their current order. Otherwise, as long as there is room, every dwelling is asked to
        // send.
        if (gathering.CurrentUnits == gathering.MaxUnits)
        {
            var x = 0;
            var y = 0;
            var newTypes = new System.Collections.Generic.Dictionary<IntVector2, UnitType>();

            foreach (var unit in gathering.Warriors)
            {
                // With Size.x of 3, the warriors take cells (0,0), (1,0), (2,0), (0,1), (1,1), and
                // so on.
                newTypes[new IntVector2(x, y)] = unit.Type;

                // Columns run from 0 to Size.x - 1 before wrapping to the next row.
                if (x != gathering.Size.x - 1)
                {
                    x++;
                }
                else
                {
                    x = 0;
                    y++;
                }
            }

            // Idle is cleared on the object that Regath returns.
            gathering.Regath(newTypes).Idle = false;
        }
        else if (gathering.PotentialUnits < gathering.MaxUnits)
        {
            // Each dwelling offers all its stored units, and BattleDwelling cuts the count to the
            // gathering's free room.
            dwellings.ForEach(d => d.TrySendUnits(d.UnitCount));
        }
    }
}
