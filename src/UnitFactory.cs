/*
 * Makes units by instantiating the named prefab from Resources, then stamps it with its owner's ID
 * and its stats and counts it on the owner. The stats come from a JSON array in Resources that is
 * parsed once, on first need, into a dictionary keyed by unit name and kept for the rest of the
 * run. GetUnitAttributes reads the same dictionary and also takes the first sprite found on the
 * prefab or its children, without instantiating it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes units from their prefabs (Resources/Units) with their stats from Resources/Configs/Units.
/// </summary>
internal static class UnitFactory
{
    private const string pathToConfig = "Configs/Units";
    private const string pathToPrefabs = "Units/";

    /// <summary>
    /// Stays null until the first GetInfo; every later lookup reuses it, so the config file is read
    /// at most once per run.
    /// </summary>
    private static Dictionary<string, UnitInfo> infos;

    /// <summary>
    /// A new unit of the named prefab, named after it, owned, placed and given its stats.
    /// </summary>
    public static Unit GetUnit(string name, Player owner, Vector3 position)
    {
        // Resources.Load gives null for a name with no prefab under Units, and Instantiate then
        // throws, so the name must match a prefab exactly.
        var prefab = Resources.Load<GameObject>(pathToPrefabs + name);
        var o = UnityEngine.Object.Instantiate(prefab);
        // Overwrites the "(Clone)" suffix Unity adds, so the object's name equals both the prefab
        // name and the stats key.
        o.name = name;
        o.transform.position = position;

        var unit = o.GetComponent<Unit>();
        unit.OwnerID = owner.ID;
        unit.UnitInfo = GetInfo(name);
        // Counted here, so each unit made through this method raises OnUnitCountChanged once.
        owner.UnitCount++;
        return unit;
    }

    public static UnitAttributes GetUnitAttributes(string name)
    {
        return new UnitAttributes
        {
            Info = GetInfo(name),
            Sprite = Resources.Load<GameObject>(pathToPrefabs + name).GetComponentInChildren<SpriteRenderer>().sprite
        };
    }

    private static UnitInfo GetInfo(string name)
    {
        if (infos == null)
        {
            // ToDictionary throws on two rows with the same Name, and Enum.Parse throws when Race
            // or Type is not a member name; in either case infos stays null, so the next call
            // parses again.
            infos = JsonHelper.FromJson<UnitStats>(Resources.Load<TextAsset>(pathToConfig).ToString())
                .ToDictionary(s => s.Name, s => new UnitInfo(
                    new Epoch((Race)Enum.Parse(typeof(Race), s.Race), s.Age, s.Line),
                    s.StartHP, s.Damage, s.PhysicsArmor, s.MagicArmor, s.Speed, s.FoodPerSecond, s.Range,
                    (UnitType)Enum.Parse(typeof(UnitType), s.Type), s.StartAttackFrame, s.EndAttackFrame));
        }
        // A name missing from the stats file throws KeyNotFoundException, even when its prefab
        // exists.
        return infos[name];
    }

    public sealed class UnitAttributes
    {
        public UnitInfo Info;
        public Sprite Sprite;
    }

    /// <summary>
    /// One row of the stats file.
    /// </summary>
    [Serializable]
    private sealed class UnitStats
    {
        public string Name;
        public string Race;
        public int Age;
        public int Line;
        public int StartHP;
        public int Damage;
        public int PhysicsArmor;
        public int MagicArmor;
        public float Speed;
        public int FoodPerSecond;
        public float Range;
        public string Type;
        public string StartAttackFrame;
        public string EndAttackFrame;
    }
}
