/*
 * Farm unit-sending menu built on UnitSendMenu. It hooks the player's farm-send event to show the
 * stats of the unit that the farm owner's main building produces. Add and Subtract pick how many
 * units to send, shown as "sent/total". While the menu is open it follows the farm's count through
 * UnitsCountChanged and unsubscribes on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

sealed class FarmMenu : UnitSendMenu<Farm> {
    public Button Add;
    public Button Subtract;
    public Text Health;
    public Text Food;
    public Text Gold;
    public Text Attack;
    public Text Armor;
    public Text MagicArmor;
    public Text CountText;
    public Text Time;
    public Image UnitImage;

    /// <summary>
    /// Units chosen to send; Count passes it to TrySendUnits on accept. Add stops at the farm's
    /// current UnitCount and Subtract stops at zero.
    /// </summary>
    int sendCount;
    int totalCount;

    protected override Player.UnitSendOpen<Farm> Open {
        get => ControllerCore.Current.Player.OnFarmSendOpen;
        set => ControllerCore.Current.Player.OnFarmSendOpen = value;
    }

    protected override int Count => sendCount;
    protected override IEnumerable<GameObject> Components => new GameObject[] { 
        Add.gameObject, 
        Subtract.gameObject, 
        CountText.gameObject };

    protected override void Start() {
        base.Start();
        Add.onClick.AddListener(() => {
            if (sendCount < Current.UnitCount)
                CountText.text = $"{++sendCount}/{totalCount}";
        });
        Subtract.onClick.AddListener(() => {
            if (sendCount > 0)
                CountText.text = $"{--sendCount}/{totalCount}";
        }); 

        // This is a second handler on the event the base class opens with. It fills the stat texts
        // even when the base handler returns early because a menu is already open.
        ControllerCore.Current.Player.OnFarmSendOpen += (farm) => {
            var mainBuilding = farm.GetComponent<Building>().Owner.MainBuilding.GetComponent<MainBuilding>();
            var attributes = UnitFactory.GetUnitAttributes(mainBuilding.UnitName);
            var info = attributes.Info;

            Gold.text = $"{mainBuilding.UnitPrice}";
            Health.text = $"{info.StartHP}";
            Food.text = $"{info.FoodPerSecond}";
            Attack.text = $"{info.Damage}";
            Armor.text = $"{info.PhysicsArmor}";
            MagicArmor.text = $"{info.MagicArmor}";
            Time.text = $"{mainBuilding.SpawnDelay}";
            UnitImage.sprite = attributes.Sprite;
        };
    }

    void ChangeUnitCount(int count) {
        totalCount = count;
        CountText.text = $"{sendCount}/{count}";
    }

    protected override void OnOpen() {
        ChangeUnitCount(Current.UnitCount);
        Current.UnitsCountChanged += ChangeUnitCount;
        // ChangeUnitCount wrote the previous sendCount, so after the reset the text is written
        // again with zero.
        sendCount = 0;
        CountText.text = $"{sendCount}/{totalCount}";
    }

    protected override void OnClose() {
        totalCount = 0;
        Current.UnitsCountChanged -= ChangeUnitCount;
    }
}
