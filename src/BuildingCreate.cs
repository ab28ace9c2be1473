using UnityEngine;

/// <summary>
/// Places a building without the placement ghost: the prefab at a position, owned, its effects
/// initialised, activated.
/// </summary>
internal sealed class BuildingCreate
{
    private readonly string path;
    private readonly Vector2 position;
    private readonly Player player;

    public BuildingCreate(string path, Vector2 position, Player player)
    {
        this.path = path;
        this.position = position;
        this.player = player;
    }

    public GameObject Create()
    {
        var prefab = Resources.Load<GameObject>(path);
        var o = Object.Instantiate(prefab);
        o.name = prefab.name;
        o.transform.position = new Vector3(position.x, position.y, prefab.transform.position.z);

        var building = o.GetComponent<Building>();
        building.OwnerID = player.ID;
        foreach (var effect in o.GetComponents<BuildingEffect>())
        {
            effect.Initialize();
        }
        building.TryActivate();
        return o;
    }
}
