/*
 * When no menu is open, the button passes the epochs after the current one to the player's
 * menu-opening event and sets the menu flag. This object's own button also shows the line-choice
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/* Buttons for the epoch changing menu.
 */

sealed class UpdateEpochButton : MonoBehaviour {
    public Button Button;
    public GameObject LineChooseMenu;

    void Start() {
        Button.onClick.AddListener(() => {
            if (!ControllerCore.Current.InMenu) {
                ControllerCore.Current.Player.OnEpochMenuOpening?.Invoke
                    (Epoch.GetNextEpoches(ControllerCore.Current.Player.Epoch));
                ControllerCore.Current.InMenu = true;
            }
        });

        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            LineChooseMenu.SetActive(true);
        });
    }
}
