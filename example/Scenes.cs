/*
 * Registers a builder for each scene name with SceneManager; loading a scene runs its builder,
 * which creates the objects and wires their fields. Menu makes one canvas whose MainMenu and
 * GameOverMenu share the same load screen, race menu and buttons. Match builds the camera, the two
 * sides' rally points and areas, the battle scripts, the controller and the interface, then Game,
 * and adds the Tutorial only when asked. Obj makes plain world objects, while Ui, Btn and Txt make
 * interface pieces through ObjectFactory. CellLayout, below, lays out a grid's children again each
 * frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes that the editor would hold, made in code: Menu, Main and Tutorial, with the objects
/// that carry the game's scripts and the interface their fields name. Screen positions are pixels
/// of a 1920x1080 screen; the map runs from x -1000 (you) to 1000 (the computer), the sides'
/// areas 600 apart.
/// </summary>
internal static class Scenes
{
    /// <summary>
    /// "Menu" matches what Host loads and Game.MenuSceneName; Main and Tutorial share one builder
    /// and differ only in the tutorial flag.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Menu", Menu);
        SceneManager.Register("Main", () => Match(false));
        SceneManager.Register("Tutorial", () => Match(true));
    }

    static void Menu()
    {
        var canvas = Obj("Canvas", null, 0, 0).AddComponent<Canvas>().transform;
        var menu = Obj("MainMenu", canvas, 0, 0).AddComponent<MainMenu>();
        // 960, 540 is the centre of the 1920x1080 screen.
        menu.LoadScreen = Ui("LoadScreen", canvas, 960, 540).AddComponent<Image>();
        menu.SingleGameButton = Btn("SingleGame", canvas, 960, 600);
        menu.StartTutorial = Btn("StartTutorial", canvas, 960, 500);
        menu.ChangeRaceMenu = Ui("ChangeRaceMenu", canvas, 960, 540);
        // Children of ChangeRaceMenu take positions relative to it, so the two cards sit 200
        // either side of the menu's centre and StartGame 240 below.
        menu.HumanCardButton = Btn("HumanCard", menu.ChangeRaceMenu.transform, -200, 0);
        menu.HumanCardImage = menu.HumanCardButton.GetComponent<Image>();
        menu.OrcsCardButton = Btn("OrcsCard", menu.ChangeRaceMenu.transform, 200, 0);
        menu.OrcsCardImage = menu.OrcsCardButton.GetComponent<Image>();
        menu.StartGame = Btn("StartGame", menu.ChangeRaceMenu.transform, 0, -240);

        var over = Ui("GameOverMenu", canvas, 960, 540).AddComponent<GameOverMenu>();
        // GameOverMenu is handed the very objects MainMenu holds, so both menus reach the same
        // buttons and screens.
        menu.GameOverMenu = over.gameObject;
        over.SingleGameButton = menu.SingleGameButton.gameObject;
        over.StartTutorialButton = menu.StartTutorial.gameObject;
        over.LoadScreen = menu.LoadScreen.gameObject;
        over.ChangeRaceMenu = menu.ChangeRaceMenu;
        over.GameOverText = Txt("GameOverText", over.transform, 0, 160);
        over.RestartGame = Btn("Restart", over.transform, 0, -140);
    }

    static void Match(bool tutorial)
    {
        var camera = Obj("Camera", null, -500, 0);
        // Obj set z to 0; the camera is moved back to z -10, off the plane every other object lies
        // on, and starts over the player's side at x -500.
        camera.transform.position = new Vector3(-500, 0, -10);
        camera.AddComponent<Camera>();
        var cameraMove = camera.AddComponent<CameraMove>();

        // Index 0 belongs to the human and 1 to the computer, the order Game pairs with its
        // players; the rally points sit at x -450 and 450, y -280.
        var gatherings = new[] { Gathering("RallyPoint", -450), Gathering("EnemyRallyPoint", 450) };
        var areas = new[] { Obj("PlayerArea", null, -500, 0).AddComponent<PlayerArea>(), Obj("EnemyArea", null, 500, 0).AddComponent<PlayerArea>() };
        var resolver = Obj("BattleResolver", null, 0, 0).AddComponent<BattleResolver>();
        resolver.FramesToTurn = 10;
        var bot = Obj("Bot", null, 0, 0);
        bot.AddComponent<Bot>();
        // In the tutorial the Bot stays inactive; Tutorial is given it below.
        bot.SetActive(!tutorial);
        // Both loaders use the Label prefab, a TextMesh, as their text template.
        Obj("UnitCountLoader", null, 0, 0).AddComponent<UnitCountLoader>().UnitCountTextMesh = Prefabs.Label;
        Obj("BuildingHpLoader", null, 0, 0).AddComponent<BuildingHpLoader>().HpTextMeshPrefab = Prefabs.Label;

        var controller = Obj("ControllerCore", null, 0, 0).AddComponent<ControllerCore>();
        controller.Camera = camera.GetComponent<Camera>();
        controller.CameraMove = cameraMove;

        var canvas = Obj("Canvas", null, 0, 0).AddComponent<Canvas>();
        var ui = canvas.transform;
        var state = Obj("PlayerState", ui, 0, 0).AddComponent<PlayerStateGui>();
        // The four counters run along the top of the screen, 150 pixels apart.
        state.FoodText = Txt("FoodText", ui, 100, 1050);
        state.GoldText = Txt("GoldText", ui, 250, 1050);
        state.LevelText = Txt("LevelText", ui, 400, 1050);
        state.UnitCountText = Txt("UnitCountText", ui, 550, 1050);

        var cameraButtons = Ui("CameraMoveButtons", ui, 960, 1000);
        var buildingButton = Btn("BuildingButton", ui, 1800, 1000).gameObject;
        // A strip across the whole 1920-pixel width, 120 high.
        var panel = Ui("BuildingPanel", ui, 0, 0, 1920, 120);
        var manager = panel.AddComponent<BuildingManager>();
        manager.CameraMoveButtons = cameraButtons;
        manager.BuildingButton = buildingButton;
        manager.ConfirmButtonPrefab = Prefabs.Confirm;
        manager.CancelButtonPrefab = Prefabs.Cancel;
        manager.DestroyButton = Btn("DestroyBuilding", ui, 1800, 60);
        var opener = buildingButton.AddComponent<BuildingButton>();
        opener.BuildingPanel = panel;
        opener.CameraMoveButtons = cameraButtons;

        var dwelling = Ui("DwellingButtons", ui, 960, 200).AddComponent<DwellingButtons>();
        dwelling.StartDwellButton = Btn("StartTraining", dwelling.transform, -80, 0);
        dwelling.StopDwellButton = Btn("StopTraining", dwelling.transform, 80, 0);
        dwelling.ExitButton = Btn("DwellingExit", dwelling.transform, 0, -70);

        var farmMenu = Obj("FarmMenu", ui, 0, 0).AddComponent<FarmMenu>();
        // FarmPanel gets Stats' picture and seven texts through the tuple below, whose order must
        // match the one Stats returns.
        farmMenu.Menu = Ui("FarmPanel", ui, 960, 600);
        (farmMenu.UnitImage, farmMenu.Health, farmMenu.Food, farmMenu.Gold, farmMenu.Attack, farmMenu.Armor, farmMenu.MagicArmor, farmMenu.Time) = Stats("Farm", farmMenu.Menu.transform);
        // These buttons hang on the canvas, not on FarmPanel, so their coordinates are screen
        // pixels.
        farmMenu.Add = Btn("FarmAdd", ui, 1060, 520);
        farmMenu.Subtract = Btn("FarmSubtract", ui, 860, 520);
        farmMenu.CountText = Txt("FarmCount", ui, 960, 520);
        farmMenu.Accept = Btn("FarmAccept", ui, 900, 440);
        farmMenu.Cancel = Btn("FarmCancel", ui, 1020, 440);

        var battleMenu = Obj("BattleDwellingMenu", ui, 0, 0).AddComponent<BattleDwellingMenu>();
        battleMenu.Menu = Ui("BattlePanel", ui, 960, 600);
        (battleMenu.UnitImage, battleMenu.Health, battleMenu.Food, battleMenu.Gold, battleMenu.Attack, battleMenu.Armor, battleMenu.MagicArmor, battleMenu.Time) = Stats("Battle", battleMenu.Menu.transform);
        battleMenu.Accept = Btn("BattleAccept", ui, 900, 440);
        battleMenu.Cancel = Btn("BattleCancel", ui, 1020, 440);

        var rows = Ui("RowsUpDown", ui, 1700, 300).AddComponent<RowsUpDown>();
        rows.RowUp = Btn("RowUp", rows.transform, 0, 70);
        rows.RowDown = Btn("RowDown", rows.transform, 0, -70);
        rows.ConfirmButton = Btn("ArmyConfirm", rows.transform, 0, 0);

        var gatheringMenu = Ui("ArmyGatheringMenu", ui, 0, 0).AddComponent<ArmyGatheringMenu>();
        var menuUi = gatheringMenu.transform;
        gatheringMenu.Cell = Prefabs.Cell;
        // 310 fits five 60-wide cells with four gaps of 2.5 under CellLayout: 5 * 60 + 4 * 2.5 =
        // 310.
        gatheringMenu.Matrix = Ui("Matrix", menuUi, 960, 245, 310, 310).transform;
        gatheringMenu.Matrix.gameObject.AddComponent<CellLayout>();
        gatheringMenu.UnitTypePanel = Ui("UnitTypePanel", menuUi, 960, 470).AddComponent<UnitTypePanel>();
        gatheringMenu.UnitTypePanel.UnitTypePrefabs = Prefabs.Icons;
        Txt("UnitTypeCount", gatheringMenu.UnitTypePanel.transform, 300, 0);
        gatheringMenu.RowsUpDown = rows;
        gatheringMenu.ConfirmButton = Btn("GatheringConfirm", menuUi, 1300, 300);
        gatheringMenu.ExitButton = Btn("GatheringExit", menuUi, 1300, 100);
        gatheringMenu.ClearButton = Btn("Clear", menuUi, 620, 300);
        gatheringMenu.SetDefaultButton = Btn("SetDefault", menuUi, 620, 200);
        gatheringMenu.SaveButton = Btn("Save", menuUi, 620, 100);

        // The UpdateEpoch button and LineChooseMenu point at each other: the menu holds the
        // button, and the button's UpdateEpochButton holds the menu.
        var lineMenu = Ui("LineChooseMenu", ui, 960, 600).AddComponent<ChooseEpochButtons>();
        lineMenu.CloseButton = Btn("CloseEpochMenu", ui, 960, 250);
        var update = Btn("UpdateEpoch", ui, 1650, 1000);
        lineMenu.Button = update.gameObject;
        var updater = update.gameObject.AddComponent<UpdateEpochButton>();
        updater.Button = update;
        updater.LineChooseMenu = lineMenu.gameObject;

        // Game comes last: its Awake builds the main buildings, which start after the scripts that
        // listen for them.
        var game = Obj("Game", null, 0, 0).AddComponent<Game>();
        game.BattleResolver = resolver;
        game.Gatherings = gatherings;
        game.PlayerAreas = areas;
        // x runs from -1000 to -300 for the human and from 300 to 1000 for the computer;
        // Game.Awake builds each player's MapGrid over its area.
        game.Areas = new[] { new Bounds2D(new Vector2(-1000, -580), new Vector2(-300, 540)), new Bounds2D(new Vector2(300, -580), new Vector2(1000, 540)) };
        // Buildings go between the ground row at -520 and the upper row at -226.
        game.BuildingAreas = new[] { new Bounds2D(new Vector2(-950, Prefabs.Ground), new Vector2(-350, Prefabs.Upper)), new Bounds2D(new Vector2(350, Prefabs.Ground), new Vector2(950, Prefabs.Upper)) };
        // Main buildings stand on the ground row, 620 either side of the centre.
        game.MainBuildingPositions = new[] { new Vector2(-620, Prefabs.Ground), new Vector2(620, Prefabs.Ground) };

        if (tutorial)
        {
            var steps = Obj("Tutorial", null, 0, 0).AddComponent<Tutorial>();
            // Nine hint pictures, named Hint_0 to Hint_8.
            steps.Sprites = Enumerable.Range(0, 9).Select(i => new Sprite($"Hint_{i}")).ToArray();
            steps.Hint = Prefabs.Hint;
            steps.Canvas = canvas;
            steps.Bot = bot;
        }
    }

    /// <summary>
    /// A unit's picture and stats in a row on a send menu's panel.
    /// </summary>
    static (Image, Text, Text, Text, Text, Text, Text, Text) Stats(string menu, Transform panel)
    {
        // Texts go left to right from x -200 in steps of 100, Health at -200 up to Time at 400;
        // the image sits at -300, before them.
        var texts = new[] { "Health", "Food", "Gold", "Attack", "Armor", "MagicArmor", "Time" }
            .Select((stat, i) => Txt(menu + stat, panel, -200 + 100 * i, 100)).ToArray();
        var image = Ui(menu + "UnitImage", panel, -300, 100).AddComponent<Image>();
        return (image, texts[0], texts[1], texts[2], texts[3], texts[4], texts[5], texts[6]);
    }

    static ArmyGathering Gathering(string name, float x)
    {
        // Rally points lie at y -280 with a 160 by 60 collider.
        var o = Obj(name, null, x, -280);
        var collider = o.AddComponent<Collider>();
        collider.size = new Vector3(160, 60, 1);
        var gathering = o.AddComponent<ArmyGathering>();
        gathering.MaxUnits = 10;
        return gathering;
    }

    static GameObject Obj(string name, Transform parent, float x, float y)
    {
        var o = new GameObject(name);
        // worldPositionStays false makes the given x, y local to the parent, or world coordinates
        // for a root object.
        o.transform.SetParent(parent, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width = 100, float height = 50)
    {
        // The cast below needs ObjectFactory.Get to give an object whose transform is a
        // RectTransform.
        var o = ObjectFactory.Get(parent, x, y, name);
        ((RectTransform)o.transform).sizeDelta = new Vector2(width, height);
        return o;
    }

    static Button Btn(string name, Transform parent, float x, float y)
    {
        var o = Ui(name, parent, x, y);
        o.AddComponent<Image>().sprite = new Sprite(name);
        return o.AddComponent<Button>();
    }

    static Text Txt(string name, Transform parent, float x, float y)
    {
        return Ui(name, parent, x, y).AddComponent<Text>();
    }
}

/// <summary>
/// Lays a formation grid's cells out in rows from the lower left, 2.5 apart, as the editor's grid
/// layout would.
/// </summary>
internal sealed class CellLayout : MonoBehaviour
{
    /// <summary>
    /// Five columns with spacing 2.5 match the Matrix's 310-pixel side for 60-pixel cells.
    /// </summary>
    public int Columns = 5;
    public float Spacing = 2.5f;

    /// <summary>
    /// Runs each LateUpdate, so cells added or removed are placed again in the same frame.
    /// </summary>
    void LateUpdate()
    {
        var rect = ((RectTransform)transform).rect;
        for (var i = 0; i < transform.childCount; i++)
        {
            // The cast requires every child to have a RectTransform.
            var cell = (RectTransform)transform.GetChild(i);
            var size = cell.sizeDelta;
            // Column is i % Columns and row is i / Columns, counted up from the rect's bottom:
            // with 60-pixel cells, child 7 lands at column 2, row 1, its centre at xMin + 155,
            // yMin + 92.5.
            cell.localPosition = new Vector3(
                rect.xMin + size.x / 2 + (i % Columns) * (size.x + Spacing),
                rect.yMin + size.y / 2 + (i / Columns) * (size.y + Spacing), 0);
        }
    }
}
