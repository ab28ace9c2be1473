/*
 * Assigns the player's level, food, gold and unit count callbacks to update their texts, replacing
 * any earlier handlers. It then writes the current values once so the texts are correct before any
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

///<summary>
/// Gui showing current player's level, food, gold and unit count.  
///</summary>
sealed class PlayerStateGui : MonoBehaviour {
    public Text FoodText;
    public Text GoldText;
    public Text LevelText;
    public Text UnitCountText;

    void Start () {
        var player = ControllerCore.Current.Player;
        player.OnLevelChanged = (val) => { LevelText.text = val.ToString(); };
        player.OnFoodChanged = (val) => { FoodText.text = val.ToString(); };
        player.OnGoldChanged = (val) => { GoldText.text = val.ToString(); };
        player.OnUnitCountChanged = (val) => { UnitCountText.text = val.ToString(); };

        FoodText.text = player.Food.ToString();
        GoldText.text = player.Gold.ToString();
        LevelText.text = player.Level.ToString();
        UnitCountText.text = player.UnitCount.ToString();
    }
}
