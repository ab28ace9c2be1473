/*
 * Drives one shared start/stop/exit panel for all dwellings. Each dwelling announced by the game
 * adds its own listeners, and the dwelling whose button was clicked becomes current and opens the
 * panel if no menu is open. Start and stop toggle that dwelling's dwell, swap which of the two
 * buttons shows, and close the panel unless it was opened from battle. When opened from battle,
 * the exit button is hidden instead. Closing hides the panel and clears the menu flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/* Buttons for dwellings.
 */

sealed class DwellingButtons : MonoBehaviour {
    /// <summary>
    /// Each dwelling announced by OnDwellingStart wires its own handlers onto these shared buttons;
    /// only those of the dwelling that opened the panel act.
    /// </summary>
    public Button StartDwellButton;
    public Button StopDwellButton;
    public Button ExitButton;
    /// <summary>
    /// Set each time the panel opens. While true, the panel stays open after start or stop and the
    /// exit button is hidden.
    /// </summary>
    bool calledFromBattle;
    Dwelling current;

    public void Start() {
        Game.CurrentGame.OnDwellingStart += (Dwelling dwelling) => {
            StartDwellButton.onClick.AddListener(() => {
                if (dwelling != current)
                    return;
                dwelling.StartDwell();
                StopDwellButton.gameObject.SetActive(true);
                StartDwellButton.gameObject.SetActive(false);
                if (!calledFromBattle)
                    Close();
            });

            StopDwellButton.onClick.AddListener(() => {
                if (dwelling != current)
                    return;
                dwelling.StopDwell();
                StartDwellButton.gameObject.SetActive(true);
                StopDwellButton.gameObject.SetActive(false);
                if (!calledFromBattle)
                    Close();
            });

            dwelling.OnButtonClicked += (bool calledFromBattleDwelling) => {
                if (!ControllerCore.Current.InMenu) {
                    current = dwelling;
                    gameObject.SetActive(true);
                    ExitButton.gameObject.SetActive(true);
                    StartDwellButton.gameObject.SetActive(!dwelling.DwellActive);
                    StopDwellButton.gameObject.SetActive(dwelling.DwellActive);

                    ControllerCore.Current.InMenu = true;
                    calledFromBattle = calledFromBattleDwelling;
                    if (calledFromBattle)
                        ExitButton.gameObject.SetActive(false);
                }
            };

            // Added once per announced dwelling, so the exit button and the menu-closed event
            // collect one Close per dwelling. Extra calls only hide the panel again.
            ExitButton.onClick.AddListener(Close);
            ControllerCore.Current.Player.OnMenuClosed += delegate { Close();} ;
        };

        gameObject.SetActive(false);
    }

    void Close() {
        gameObject.SetActive(false);
        ControllerCore.Current.InMenu = false;
        ControllerCore.Current.OnMouseClicked -= delegate { Close(); };
    }
}
