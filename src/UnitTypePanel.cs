/*
 * Shows the unit types available in the gathering menu as icons and keeps a count text up to date.
 * Load creates an icon for each type that has units left, fills the text from UnitCountInGathering
 * and sets the menu's count listener to refresh it. Clicking an icon spawns a dragged copy
 * carrying UnitTypeIcon, whose click raises OnItemSet so the menu can place a unit. Close destroys
 * the icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

internal class UnitTypePanel : MonoBehaviour
{
    public GameObject[] UnitTypePrefabs;
    private HashSet<GameObject> iconPrefabs = new HashSet<GameObject>();
    public Dictionary<UnitType, Sprite> IconImage = new Dictionary<UnitType, Sprite>();
    private UnitTypeIcon currentUnitTypeIcon;
    public delegate void SetHandeler(UnitTypeIcon unitIcon);
    public SetHandeler OnItemSet;
    public Transform MatrixTransfrom;

    public void Load(IEnumerable<UnitType> types, ArmyGatheringMenu gatheringMenu)
    {
        MatrixTransfrom = gatheringMenu.Matrix.transform;
        var uiText = GetComponentInChildren<Text>();

        // Prefabs are matched to types by name. A type with no matching prefab makes First throw,
        // and a type missing from UnitCountInGathering throws on the lookup.
        iconPrefabs = new HashSet<GameObject>(types.Where(p => gatheringMenu.UnitCountInGathering[p] > 0).Select(t => CreateIcon(UnitTypePrefabs.First(p => p.name == t.ToString()))));

        StringBuilder builder = new StringBuilder();
        foreach (var pair in gatheringMenu.UnitCountInGathering)
        {
            builder.Append($"{pair.Key}: {pair.Value}\n");
        }
        uiText.text = builder.ToString();

        // Each Load replaces the listener, so listeners don't pile up across openings.
        gatheringMenu.OnUnitCountChange = unitCount =>
        {
            StringBuilder countBuilder = new StringBuilder();
            foreach(var pair in unitCount)
            {
                countBuilder.Append($"{pair.Key}: {pair.Value}\n");
            }
            uiText.text = countBuilder.ToString();
        };
    }

    public void Close()
    {
        foreach (var item in iconPrefabs)
        {
            Destroy(item);
        }
    }

    private GameObject CreateIcon(GameObject iconPrefab)
    {
        var icon = Instantiate(iconPrefab,transform);
        icon.AddComponent<Button>().onClick.AddListener(() =>
        {
            // Only one drag copy exists at a time, because a new click destroys the previous one.
            if (currentUnitTypeIcon != null) Destroy(currentUnitTypeIcon.gameObject);
            GameObject dragImage = Instantiate(icon,transform);
            dragImage.transform.position = icon.transform.position;
            currentUnitTypeIcon = dragImage.AddComponent<UnitTypeIcon>();
        });
        var unitType = (UnitType)Enum.Parse(typeof(UnitType), icon.gameObject.tag);
        // The first sprite seen for each tag-named type is kept, and ArmyGatheringMenu's default
        // fill reads it from here.
        if (!IconImage.ContainsKey(unitType)) IconImage.Add(unitType, icon.GetComponent<Image>().sprite);

        return icon;
    }
}
