/// <summary>
/// What each FreezeType stops: OnlyCamera locks the camera, Full also stops the game's time.
/// </summary>
internal static class FreezeTypeExtensions
{
    public static void Activate(this FreezeType freezeType)
    {
        Set(freezeType, true);
    }

    public static void Deactivate(this FreezeType freezeType)
    {
        Set(freezeType, false);
    }

    private static void Set(FreezeType freezeType, bool frozen)
    {
        if (freezeType == FreezeType.None)
            return;
        ControllerCore.Current.CameraMove.Locked = frozen;
        if (freezeType == FreezeType.Full)
            UnityEngine.Time.timeScale = frozen ? 0f : 1f;
    }
}
