/*
 * Builds the epoch choice menu. At start it loads a JSON table that maps epoch keys to card prefab
 * paths; each time the player's epoch menu opens, it creates one card button under this object for
 * each offered epoch. Clicking a card unloads the current epoch's buildings, updates buildings to
 * the chosen epoch, raises the player's change events and closes the menu. Closing destroys the
 * card children and clears the menu flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;


/* Buttons for a population changing menu.
 */

sealed class ChooseEpochButtons : MonoBehaviour {
    public Button CloseButton;
    public GameObject Button;
    const string pathToConfig = "Configs/Epoches";

    /// <summary>
    /// Keys have the form Race_Age_Line, as built from each offered epoch. A key missing from the
    /// config makes the indexer throw.
    /// </summary>
    Dictionary<string, string> availableCards = new Dictionary<string, string>();

    void Start() {
        CloseButton.onClick.AddListener(Close);
        LoadCards();

        ControllerCore.Current.Player.OnEpochMenuOpening += (epoches) => {
            CloseButton.gameObject.SetActive(true);
            foreach (var epoch in epoches) {
                var epochPath = $"{epoch.Race}_{epoch.Age}_{epoch.Line}";
                var nextEpoch = Instantiate(
                    Resources.Load<GameObject>(availableCards[epochPath]), 
                    transform);
                
                var nextPopulationButton = nextEpoch.GetComponent<Button>();
                nextPopulationButton.onClick.AddListener(() => {
                    BuildingFactory.UnloadEpoch(ControllerCore.Current.Player.Epoch);
                    EpochUpdater.UpdateBuildings(ControllerCore.Current.Player, epoch);
                    ControllerCore.Current.Player.OnPlayerEpochChanged?.Invoke();
                    ControllerCore.Current.Player.OnEpochChanged?.Invoke(epoch);
                    Close();
                    Destroy(Button);
                });
            }
        };

        // The close button stays hidden until an epoch menu opens.
        CloseButton.gameObject.SetActive(false);
    }

    void LoadCards() {
        var textAsset = Resources.Load<TextAsset>(pathToConfig);
        availableCards = JsonHelper
            .FromJson<AvailableEpochesCards>(textAsset.ToString())
            .ToDictionary(p => p.Key, p => p.Value);
    }

    void Close() {
        CloseButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
        for(var i = 0; i < transform.childCount; i++)
            Destroy(transform.GetChild(i).gameObject);
        ControllerCore.Current.InMenu = false;
    }

    // Epoch and card prefab pair.
    [Serializable]
    sealed class AvailableEpochesCards {
        public string Key;
        public string Value;
    }
}
