/// <summary>
/// Pans the camera horizontally. Unless Locked, each frame takes a target x either from CachedX,
/// when other code has changed it, or from a left-button drag while no menu is open. The target is
/// clamped to XBorders, and the camera eases toward it with Lerp at a factor of Speed times
/// deltaTime. For example, at 5 and 0.02 the camera covers 10% of the remaining gap per frame.
/// </summary>
internal sealed class CameraMove : UnityEngine.MonoBehaviour
{
    public bool Locked;
    public float CachedX;
    private UnityEngine.Vector2 startPos;
    private float targetPos;
    public float Speed = 5f;
    public UnityEngine.Vector2 XBorders = new UnityEngine.Vector2(-850f, 850f);

    private void Start()
    {
        CachedX = transform.position.x;
        targetPos = transform.position.x;
    }

    private void Update()
    {
        if(Locked)
        {
            return;
        }
        // A drag writes targetPos and CachedX together, so this branch only fires for outside
        // writes, such as BuildingObject moving CachedX.
        if (targetPos != CachedX)
        {
            targetPos = UnityEngine.Mathf.Clamp(CachedX, XBorders.x, XBorders.y);
        }

        if (!ControllerCore.Current.InMenu)
        {
            if (UnityEngine.Input.GetMouseButtonDown(0))
            {
                startPos = ControllerCore.Current.Camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition);
            }
            else if (UnityEngine.Input.GetMouseButton(0))
            {
                // The camera moves against the drag: dragging 30 world units right moves the
                // target 30 units left of the current x.
                float delta = ControllerCore.Current.Camera.ScreenToWorldPoint(UnityEngine.Input.mousePosition).x - startPos.x;
                targetPos = UnityEngine.Mathf.Clamp(transform.position.x - delta, XBorders.x, XBorders.y);
                CachedX = targetPos;
            }
        }

        transform.position = new UnityEngine.Vector3(UnityEngine.Mathf.Lerp(transform.position.x, targetPos, Speed * UnityEngine.Time.deltaTime), transform.position.y, transform.position.z);
    }
}
