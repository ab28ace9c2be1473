using UnityEngine;

/// <summary>
/// Camera moves asked for by buttons and the tutorial.
/// </summary>
internal static class CameraMoveButtons
{
    /// <summary>
    /// Puts the view over the player's main building at once, even while the camera is locked.
    /// </summary>
    public static void TutorialHome()
    {
        var controller = ControllerCore.Current;
        var move = controller.CameraMove;
        var x = Mathf.Clamp(controller.Player.MainBuilding.transform.position.x, move.XBorders.x, move.XBorders.y);
        var camera = move.transform;
        camera.position = new Vector3(x, camera.position.y, camera.position.z);
        move.CachedX = x;
    }
}
