/*
 * Fills the battle dwelling send menu with the unit's stats, price and spawn delay. Open maps to
 * the player's battle-send event, Count reads the open dwelling's UnitCount, and Components is
 * empty. OnOpen installs a handler that writes each value into its text field and sets the unit's
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

sealed class BattleDwellingMenu : UnitSendMenu<BattleDwelling> 
{
    public Text Health;
    public Text Food;
    public Text Gold;
    public Text Time;
    public Text Attack;
    public Text Armor;
    public Text MagicArmor;
    public Image UnitImage;

    protected override Player.UnitSendOpen<BattleDwelling> Open
        { get => ControllerCore.Current.Player.OnBattleSendOpen; set => ControllerCore.Current.Player.OnBattleSendOpen = value; }
    protected override int Count { get => Current.UnitCount; }
    protected override IEnumerable<GameObject> Components { get => new GameObject[] { }; }

    protected override void OnOpen()
    {
        // Each OnOpen call replaces the subscriber, so only one runs.
        ControllerCore.Current.Player.OnBattleDwellingOpen = (battleDwelling) =>
        {
            // Stats come from the unit's shared attributes, looked up by UnitName, while the price
            // and spawn delay come from the dwelling itself.
            UnitFactory.UnitAttributes attributes = UnitFactory.GetUnitAttributes(battleDwelling.UnitName);

            UnitInfo ui = attributes.Info;

            Gold.text = battleDwelling.UnitPrice.ToString();

            Health.text = ui.StartHP.ToString();
            Food.text = ui.FoodPerSecond.ToString();
            Attack.text = ui.Damage.ToString();
            Armor.text = ui.PhysicsArmor.ToString();
            MagicArmor.text = ui.MagicArmor.ToString();

            Time.text = battleDwelling.SpawnDelay.ToString();
            UnitImage.sprite = attributes.Sprite;
        };
    }    
}
