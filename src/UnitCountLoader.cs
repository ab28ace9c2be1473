/*
 * Puts unit-count labels above buildings: one for each dwelling and farm as the game announces
 * them, and one for each player's army gathering point at start. Each label is a copy of the
 * prefab, placed at the building's x and y under this object. The building's count events rewrite
 * the label text.
 */
using UnityEngine;
using System.Linq;
using System.Text;

/// <summary>
/// Units count at the top of the buildings.
/// </summary>
sealed class UnitCountLoader : MonoBehaviour {
    public GameObject UnitCountTextMesh;

    void Start() {
        Game.CurrentGame.OnDwellingStart += (dwelling) => {
            var dwellingTextMesh = LoadTextMesh(gameObject.transform,
                                    dwelling.gameObject, dwelling.UnitCount, dwelling.MaxUnits);
            dwelling.OnUnitCountChanged += (val) =>
                dwellingTextMesh.text = $"Units: {val}/{dwelling.MaxUnits}";
            // Dwelling labels are destroyed when their building dies.
            dwelling.GetComponent<Building>().OnBuildingDeath += () => Destroy(dwellingTextMesh.gameObject);
        };

        foreach (var player in Game.CurrentGame.Players) {
            var armyGathering = player.ArmyGathering;
            var armyGatheringTextMesh = LoadTextMesh(gameObject.transform, 
                armyGathering.gameObject, armyGathering.PotentialUnits, armyGathering.MaxUnits);
            // Replaces the initial "Units: potential/max" text with a header and one line per
            // TypeCount entry, with key and value separated by a colon.
            armyGathering.OnUnitsCountChange += () => {
                var countMessage = new StringBuilder("Unit count:\n");
                foreach (var unitType in armyGathering.TypeCount)
                    countMessage.Append($"{unitType.Key}:{unitType.Value}\n");
                armyGatheringTextMesh.text = countMessage.ToString();
            };
        }

        Game.CurrentGame.OnFarmStart += (farm) => {
            var farmTextMesh = LoadTextMesh(gameObject.transform,
                                    farm.gameObject, farm.CurrentUnits, farm.MaxUnits);
            farm.OnUnitCountChanged += (val) =>
                farmTextMesh.text = $"Units: {val}/{farm.MaxUnits}";
        };
    }

    TextMesh LoadTextMesh(Transform parent, GameObject gameObject, int currentUnits, int maxUnits) {
        var label = Instantiate(UnitCountTextMesh);
        label.transform.SetParent(parent);
        // The Vector2 converts with z set to zero, so only x and y follow the building.
        label.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);

        var textMesh = label.GetComponent<TextMesh>();
        textMesh.text = $"Units: {currentUnits}/{maxUnits}";
        return textMesh;
    }
}
