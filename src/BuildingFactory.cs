using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The building prefabs a player can place: those of the player's race and epoch, but the main
/// building. Loaded once per epoch until unloaded.
/// </summary>
internal static class BuildingFactory
{
    private static readonly Dictionary<string, GameObject[]> loaded = new Dictionary<string, GameObject[]>();

    public static IEnumerable<GameObject> GetAvaliableBuildingsPrefabs(Player player)
    {
        var path = player.Epoch.Path;
        if (!loaded.ContainsKey(path))
            loaded[path] = Resources.LoadAll<GameObject>(path).Where(p => p.GetComponent<MainBuilding>() == null).ToArray();
        return loaded[path];
    }

    public static void UnloadEpoch(Epoch epoch)
    {
        loaded.Remove(epoch.Path);
    }
}
