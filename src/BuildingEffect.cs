/// <summary>
/// Base for building behaviours. Start calls Initialize only if it has not run yet, so an earlier
/// explicit call, such as the one BuildingObject makes, is not repeated.
/// </summary>
internal abstract class BuildingEffect : UnityEngine.MonoBehaviour
{
    private bool initialized;

    protected virtual void Start()
    {
        if(!initialized)
        {
            Initialize();
        }
    }
    public virtual void Initialize()
    {
        initialized = true;
    }
}
