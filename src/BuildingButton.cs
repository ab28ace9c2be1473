/*
 * Opens the building panel when its button is pressed and no menu is open. It hides the
 * camera-move buttons and itself, marks the game as in a menu and raises the player's
 * building-manager-open event.
 */
using UnityEngine;
using UnityEngine.UI;

sealed class BuildingButton : MonoBehaviour
{
    public GameObject BuildingPanel;
    public GameObject CameraMoveButtons;

    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(() => {
            if (ControllerCore.Current.InMenu == false)
            {
                BuildingPanel.gameObject.SetActive(true);
                CameraMoveButtons.gameObject.SetActive(false);
                gameObject.SetActive(false);

                ControllerCore.Current.InMenu = true;
                ControllerCore.Current.Player.OnBulidingManagerOpen?.Invoke();
            }
        });
    }
}
