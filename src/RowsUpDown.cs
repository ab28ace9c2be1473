using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu for moving an army one row up or down.
///</summary>
sealed class RowsUpDown : MonoBehaviour {
    public Button ConfirmButton;
    public Button RowUp;
    public Button RowDown;
    private Army currentArmy;
    /// <summary>
    /// One row is a tenth of the screen height, read when a row moves.
    /// </summary>
    float ScreenDelta => Screen.height / 10f;

    /// <summary> Make RowUpDown menu visible. </summary>
    public void Activate(Army army) {
        currentArmy = army;
        gameObject.SetActive(true);
    }

    void Start () {
        RowUp.onClick.AddListener(() => {
            currentArmy.transform.position +=
                                 Vector3.up * (currentArmy.transform.position.y < Screen.height / 2 - ScreenDelta * 2
                                 ? ScreenDelta : 0);
        });
        RowDown.onClick.AddListener(() => {
            currentArmy.transform.position +=
                                 Vector3.down * (currentArmy.transform.position.y > -Screen.height / 2 - ScreenDelta
                                 ? ScreenDelta : 0);
        });
        // Fix row and make RowUpDown menu not visible.
        ConfirmButton.onClick.AddListener(() => {
            ControllerCore.Current.InMenu = false;
            gameObject.SetActive(false);
            // Confirming returns the army to action; Activate must run first or currentArmy is
            // null.
            currentArmy.Idle = false;
            currentArmy = null;
        });

        gameObject.SetActive(false);
    }
}
