/*
 * Main menu flow: Single game reveals the race cards. Picking a card highlights it, dims the other
 * and shows Start. Start loads the game scene asynchronously and shows the load screen. The
 * tutorial button loads the tutorial scene the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

sealed class MainMenu : MonoBehaviour {
    public Image LoadScreen;
    public Image OrcsCardImage;
    public Image HumanCardImage;
    public Button OrcsCardButton;
    public Button HumanCardButton;
    public Button SingleGameButton;
    public Button StartGame;
    public Button StartTutorial;
    public GameObject ChangeRaceMenu;
    public GameObject GameOverMenu;

    Color unselectedCard = Color.HSVToRGB(0, 0, 0.7f);
    /// <summary>
    /// Holds the last picked card. Start only appears after a pick, so this is set before it is
    /// read.
    /// </summary>
    Race choosedRace;

    public string GameSceneName = "Main";
    public string TutorialSceneName = "Tutorial";

    void Start () {
        ChangeRaceMenu.SetActive(false);
        SingleGameButton.gameObject.SetActive(true);
        LoadScreen.gameObject.SetActive(false);

        SingleGameButton.onClick.AddListener(() => {
            ChangeRaceMenu.SetActive(true);
            StartGame.gameObject.SetActive(false);
            SingleGameButton.gameObject.SetActive(false);
            StartTutorial.gameObject.SetActive(false);
        });

        OrcsCardButton.onClick.AddListener(() => {
            HumanCardImage.color = unselectedCard;
            OrcsCardImage.color = Color.white;
            StartGame.gameObject.SetActive(true);
            choosedRace = Race.Orcs;
        });

        HumanCardButton.onClick.AddListener(() => {
            OrcsCardImage.color = unselectedCard;
            HumanCardImage.color = Color.white;
            StartGame.gameObject.SetActive(true);
            choosedRace = Race.Human;
        });

        StartGame.onClick.AddListener(() => {
            SceneManager.LoadSceneAsync(GameSceneName);
            // Player 0 gets the chosen race and player 1 the other one; for example, Orcs gives {
            // Orcs, Human }. This is set in the same click as the async load request.
            Game.PlayersRace = new Race[]{ choosedRace, choosedRace == Race.Human ? Race.Orcs : Race.Human };
            ChangeRaceMenu.SetActive(false);
            LoadScreen.gameObject.SetActive(true);
        });

        StartTutorial.onClick.AddListener(() => {
            SceneManager.LoadSceneAsync(TutorialSceneName);
            LoadScreen.gameObject.SetActive(true);
        });
    }
}
