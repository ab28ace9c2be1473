/*
 * When Game.Winner is set, shows the winner's race and hides the load screen, race menu and start
 * buttons; otherwise the panel hides itself. Restart hides the panel and brings back the
 * single-game button.
 */
using UnityEngine;
using UnityEngine.UI;

sealed class GameOverMenu : MonoBehaviour {
    public GameObject SingleGameButton;
    public GameObject StartTutorialButton;
    public GameObject LoadScreen;
    public GameObject ChangeRaceMenu;
    public Text GameOverText;
    public Button RestartGame;
    public string MenuSceneName = "Menu";

    void Start () {
        // Registered before the winner check, so the listener exists even when the panel starts
        // hidden.
        RestartGame.onClick.AddListener(() => {
            gameObject.SetActive(false);
            SingleGameButton.gameObject.SetActive(true);
        });

        if (Game.Winner == null) {
            gameObject.SetActive(false);
            return;
        }

        GameOverText.text = $"Player {Game.Winner.Race} win!";
        LoadScreen.SetActive(false);
        SingleGameButton.SetActive(false);
        ChangeRaceMenu.SetActive(false);
        StartTutorialButton.SetActive(false);
        LoadScreen.gameObject.SetActive(false);
    }
}
