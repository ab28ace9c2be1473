 
/*
 * Shows a floating HP label for each building reported through the player's OnBuildingHpChange.
 * Each report creates a new TextMesh 20 units below the building, rewrites it on each HP change
 * and destroys it when the building dies.
 */
using UnityEngine;
using UnityEngine.UI;


sealed class BuildingHpLoader : MonoBehaviour
{
    public GameObject HpTextMeshPrefab;

    private void Start()
    {
        ControllerCore.Current.Player.OnBuildingHpChange += (building) =>
        {
            var buildingHpText = LoadTextMesh(transform, building.gameObject, building.HP, building.StartHP);
            building.OnHPChanged += (int hp) =>
            {
                // The maximum is read from building.StartHP at each change rather than kept from
                // when the label was made.
                buildingHpText.text = $"Hp: {hp}/{building.StartHP}";
            };
            building.OnBuildingDeath += () =>
            {
                Destroy(buildingHpText.gameObject);
            };
        };
    }

    private TextMesh LoadTextMesh(Transform parent, GameObject gameObject, int currentHp, int maxHp)
    {
        var hpLabel = Instantiate(HpTextMeshPrefab);
        hpLabel.transform.SetParent(parent);
        hpLabel.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y - 20f);

        var textMesh = hpLabel.GetComponent<TextMesh>();
        textMesh.text = $"Hp: {currentHp}/{maxHp}";
        return textMesh;
    }
}
