using System.Linq;
using UnityEngine;

/// <summary>
/// Moves a player to a new epoch: its level, its epoch, and its buildings replaced by the new
/// epoch's ones. Farms stay, so the workers sent to them keep working.
/// </summary>
internal static class EpochUpdater
{
    public static void UpdateBuildings(Player player, Epoch epoch)
    {
        player.Epoch = epoch;
        player.Level = epoch.Age;

        foreach (var old in player.PlayerArea.Buildings.Where(b => b.GetComponent<Farm>() == null))
        {
            var created = new BuildingCreate($"{epoch.Path}/{old.name}", old.transform.position, player).Create();

            // The stock waiting in a dwelling moves to its replacement.
            var oldDwelling = old.GetComponent<Dwelling>();
            if (oldDwelling != null)
                created.GetComponent<Dwelling>().UnitCount = oldDwelling.UnitCount;

            // The old building leaves without dying: its labels go, its cells and place are freed.
            old.OnBuildingDeath?.Invoke();
            player.PlayerArea.RemoveBuilding(old);
            player.Grid.IncludeArea(old.Bounds);
            Object.Destroy(old.gameObject);

            if (player.MainBuilding == old.gameObject)
            {
                player.MainBuilding = created;
                player.OnMainBuildingChanged?.Invoke(created.GetComponent<MainBuilding>());
            }
        }
    }
}
