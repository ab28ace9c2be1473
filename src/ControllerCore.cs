using UnityEngine;

/// <summary>
/// The scene's controller: the human player, the camera, and which menu holds the screen.
/// </summary>
internal sealed class ControllerCore : MonoBehaviour
{
    public static ControllerCore Current;

    public Camera Camera;
    public CameraMove CameraMove;
    public BuildingManager BuildingManager;
    /// <summary>
    /// True while a menu is open; other menus don't open meanwhile.
    /// </summary>
    public bool InMenu;
    /// <summary>
    /// While true, menus refuse to close.
    /// </summary>
    public bool LockedExit;
    /// <summary>
    /// Raised on each left-button press with the mouse's screen y.
    /// </summary>
    public MouseClickHandler OnMouseClicked;

    /// <summary>
    /// The human plays the first player.
    /// </summary>
    public Player Player => Game.CurrentGame.Players[0];

    private void Awake()
    {
        Current = this;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnMouseClicked?.Invoke(Input.mousePosition.y);
        }
    }

    public delegate void MouseClickHandler(float mouseY);
}
