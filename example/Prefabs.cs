/*
 * Builds every prefab in code and files it with Resources under a path: for each race, each
 * epoch's six buildings, the race's four units with the archer's arrow and the mage's spells, and
 * two epoch cards; then the shared interface pieces, also kept in the static fields. Asset and Ui
 * create and register an object, Building, Dwelling and Farm configure it, and Sprite hangs a
 * child renderer under it. Register must run before any scene that reads the static fields or
 * loads these paths.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs that the editor would hold, made in code and registered with Resources: buildings
/// of each race and epoch, units, arrow, spells, epoch cards and the interface pieces the scenes
/// name. Sprites are blank placeholders.
/// </summary>
internal static class Prefabs
{
    /// <summary>
    /// These names must match Race's names, since Epoch.Path builds folders such as "Human/Ancient"
    /// from a Race.
    /// </summary>
    static readonly string[] races = { "Human", "Orcs" };
    /// <summary>
    /// The epochs' folders, as Epoch names them, with how much stronger each one's buildings are.
    /// </summary>
    static readonly (string Name, float Strength)[] epochs = { ("Ancient", 1f), ("Bronze", 1.5f), ("Iron", 1.5f) };
    /// <summary>
    /// The height of the ground row and of the upper row of buildings.
    /// </summary>
    public const float Ground = -520f, Upper = -226f;

    /// <summary>
    /// These are null until Register runs; Scenes hands them to scene objects as templates, so
    /// Register has to come first.
    /// </summary>
    public static GameObject Label, Hint, Confirm, Cancel, Cell;
    /// <summary>
    /// Three icons in the order Military, Archer, Mage, each tagged with its type's name.
    /// </summary>
    public static GameObject[] Icons;

    public static void Register()
    {
        foreach (var race in races)
        {
            foreach (var (epoch, strength) in epochs)
                RegisterBuildings(race, epoch, strength);
            RegisterUnits(race);
            // Cards for the second age's two lines, e.g. "Cards/Orcs_2_1" and "Cards/Orcs_2_2";
            // the first age, which has one line, gets none.
            for (var line = 1; line <= 2; line++)
                Ui($"Cards/{race}_2_{line}", $"{race}_2_{line}", 200, 300, true);
        }
        Label = Asset("UI/Label", "Label");
        // Label is only a TextMesh holder, used in Scenes as the template for unit counts and
        // building HP.
        Label.AddComponent<TextMesh>();
        Hint = Ui("UI/Hint", "Hint", 600, 200, false);
        Confirm = Ui("UI/Confirm", "Confirm", 50, 50, true);
        Cancel = Ui("UI/Cancel", "Cancel", 50, 50, true);
        Cancel.transform.localPosition = new Vector3(-60, 0, 0);
        Cell = Ui("UI/Cell", "Cell", 60, 60, false);
        Icons = new[] { UnitType.Military, UnitType.Archer, UnitType.Mage }.Select(t =>
        {
            var icon = Ui($"UI/Icons/{t}", t.ToString(), 60, 60, false);
            icon.tag = t.ToString();
            return icon;
        }).ToArray();
    }

    static void RegisterBuildings(string race, string epoch, float strength)
    {
        // The trailing slash lets Building append the name, giving e.g. "Human/Ancient/Main", the
        // path that BuildingCreate and EpochUpdater load.
        var path = $"{race}/{epoch}/";
        // The main building also acts as the dwelling that trains the race's workers.
        var main = Building(path, "Main", Ground, strength).AddComponent<MainBuilding>();
        Dwelling(main, $"{race}Worker", 5, 20, strength);
        // WalkFood and WalkMine name worker animation states that RegisterUnits gives every
        // worker.
        Farm(Building(path, "Food", Ground, strength).AddComponent<Farm>(), 0, 20, "WalkFood", strength);
        // Strength scales a farm's yield with truncation: the Mine's 15 gold becomes (int)(15 *
        // 1.5) = 22 in Bronze or Iron.
        Farm(Building(path, "Mine", Ground, strength).AddComponent<Farm>(), 15, 0, "WalkMine", strength);
        Dwelling(Building(path, "Military", Ground, strength).AddComponent<BattleDwelling>(), $"{race}Warrior", 5, 30, strength);
        Dwelling(Building(path, "Archery", Upper, strength).AddComponent<BattleDwelling>(), $"{race}Archer", 5, 40, strength);
        Dwelling(Building(path, "Mage", Upper, strength).AddComponent<BattleDwelling>(), $"{race}Mage", 3, 60, strength);
    }

    /// <summary>
    /// A building: 80 wide, its units coming out 20 below it; it and its effects start disabled
    /// until activated.
    /// </summary>
    static GameObject Building(string path, string name, float y, float strength)
    {
        var o = Asset(path + name, name);
        o.transform.position = new Vector3(0, y, 0);
        var building = o.AddComponent<Building>();
        // 400 HP scaled by strength: 600 in Bronze or Iron.
        building.StartHP = (int)(400 * strength);
        building.Width = 100;
        building.LocalUnitRespawn = new Vector3(0, -20, 0);
        // Left disabled until BuildingCreate calls TryActivate on a placed copy.
        building.enabled = false;
        var collider = o.AddComponent<Collider>();
        collider.size = new Vector3(80, 100, 1);
        collider.center = new Vector3(0, 50, 0);
        // Sprite names flatten the path, e.g. "Human_Ancient_Main", so each race and epoch gets
        // its own picture name.
        Sprite(o, path.Replace('/', '_') + name);
        return o;
    }

    static void Dwelling(Dwelling dwelling, string unit, int maxUnits, int price, float strength)
    {
        dwelling.UnitName = unit;
        // Capacity scales and truncates (3 mages become 4 at 1.5), while the unit price stays the
        // same in every epoch.
        dwelling.MaxUnits = (int)(maxUnits * strength);
        dwelling.UnitPrice = price;
        dwelling.DwellDelay = 5f;
        dwelling.SpawnDelay = 1.5f;
        dwelling.enabled = false;
    }

    static void Farm(Farm farm, int gold, int food, string anim, float strength)
    {
        farm.Gold = (int)(gold * strength);
        farm.Food = (int)(food * strength);
        farm.WorkerAnim = anim;
        farm.WorkingTime = 1f;
        farm.enabled = false;
    }

    static void RegisterUnits(string race)
    {
        // Only workers get the WalkFood and WalkMine states that Farm.WorkerAnim names.
        Unit<Worker>(race + "Worker", "Walk", "WalkFood", "WalkMine", "Idle", "Death");
        Unit<Warrior>(race + "Warrior", "Walk", "Attack", "Idle", "Death");
        var archer = Unit<Archer>(race + "Archer", "Walk", "Attack", "Idle", "Death");
        archer.ArrowPrefab = Asset($"Units/{race}Arrow", "Arrow");
        archer.ArrowPrefab.transform.position = new Vector3(10, 10, 0);
        var arrow = archer.ArrowPrefab.AddComponent<Arrow>();
        arrow.Speed = 500;
        arrow.MinDist = 5;
        arrow.enabled = false;
        Sprite(archer.ArrowPrefab, "Arrow");
        var mage = Unit<Mage>(race + "Mage", "Walk", "Attack", "Idle", "Death");
        mage.CooldownSeconds = 5f;
        // Two spells per race, Fireball dealing 25 and Lightning 15, filed as e.g.
        // "Spells/HumanFireball".
        mage.SpellPrefabs = new[] { ("Fireball", 25), ("Lightning", 15) }.Select(s =>
        {
            var o = Asset($"Spells/{race}{s.Item1}", s.Item1);
            var spell = o.AddComponent<Spell>();
            spell.Damage = s.Item2;
            spell.enabled = false;
            Sprite(o, s.Item1);
            return o;
        }).ToArray();
    }

    /// <summary>
    /// A unit with a child sprite whose Animator has eight frames per state, named Unit_State_N; the
    /// unit stats name the attack frames.
    /// </summary>
    static T Unit<T>(string name, params string[] states) where T : Unit
    {
        var o = Asset("Units/" + name, name);
        var unit = o.AddComponent<T>();
        // The Animator goes on the child sprite object, not on the unit, and starts on the idle
        // state's first frame.
        var animator = Sprite(o, name + "_Idle_0").gameObject.AddComponent<Animator>();
        foreach (var state in states)
            animator.AddState(state, Enumerable.Range(0, 8).Select(i => new Sprite($"{name}_{state}_{i}")).ToArray());
        return unit;
    }

    static SpriteRenderer Sprite(GameObject parent, string sprite)
    {
        var o = new GameObject("Sprite");
        o.transform.SetParent(parent.transform, false);
        var renderer = o.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(sprite);
        return renderer;
    }

    static GameObject Ui(string path, string name, float width, float height, bool button)
    {
        var o = new GameObject(name, typeof(RectTransform));
        Resources.Register(path, o);
        ((RectTransform)o.transform).sizeDelta = new Vector2(width, height);
        // The Image's sprite carries the object's name, and only pieces made with button true get
        // a Button.
        o.AddComponent<Image>().sprite = new Sprite(name);
        if (button)
            o.AddComponent<Button>();
        return o;
    }

    static GameObject Asset(string path, string name)
    {
        var o = new GameObject(name);
        Resources.Register(path, o);
        return o;
    }
}
