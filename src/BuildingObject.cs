/*
 * Moves a freshly created building under the mouse as a placement preview. Each frame it follows
 * the raycast hit, clamped to the owner's building area, and drags the camera target along with
 * it. It turns red when a trigger overlaps it or when any grid path node lies inside its bounds,
 * and green otherwise. Clicking a green preview raises Click, turns it yellow and freezes it until
 * a decision arrives. TryConfirm activates the Building: on success it charges the price and
 * removes the Rigidbody and this component, leaving the building placed. On failure it turns red
 * and resumes following. Cancel destroys the whole object.
 */
using System.Linq;

internal sealed class BuildingObject : UnityEngine.MonoBehaviour
{
    public event System.Action Click;

    private UnityEngine.SpriteRenderer spriteRenderer;
    private MapGrid grid;
    private Player owner;

    private int collisionCount = 0;
    private bool waitingForConfirm = false;

    private UnityEngine.Rigidbody rb;
    private Building building;

    private CameraMove cameraMove;

    private void Start()
    {
        spriteRenderer = GetComponentInChildren<UnityEngine.SpriteRenderer>();
        spriteRenderer.color = UnityEngine.Color.green;
        owner = ControllerCore.Current.Player;
        grid = owner.Grid;
        rb = gameObject.AddComponent<UnityEngine.Rigidbody>();
        // The Rigidbody lets trigger callbacks fire, and the frozen position and rotation keep
        // physics from moving the preview.
        rb.constraints = UnityEngine.RigidbodyConstraints.FreezeRotation | UnityEngine.RigidbodyConstraints.FreezePosition;
        justStarted = true;

        building = GetComponent<Building>();
        // The owner is set before effects initialize, because Initialize methods such as
        // BattleDwelling's read building.Owner.
        building.OwnerID = ControllerCore.Current.Player.ID;

        foreach (var effect in GetComponents<BuildingEffect>())
        {
            // Initializing effects here makes their own Start skip Initialize later.
            effect.Initialize();
        }

        // Moving to the current position applies the building-area clamp from the first frame.
        Move(transform.position);

        cameraMove = ControllerCore.Current.CameraMove;
    }

    private bool justStarted;

    private void Update()
    {
        // justStarted holds from Start until the first Update, and OnMouseDown ignores clicks
        // while it is set.
        justStarted = false;

        if(waitingForConfirm)
        {
            return;
        }

        var ray = ControllerCore.Current.Camera.ScreenPointToRay(UnityEngine.Input.mousePosition);

        if(!UnityEngine.Physics.Raycast(ray, out UnityEngine.RaycastHit outHit))
        {
            return;
        }

        Move(outHit.point);
        // Writing CachedX makes CameraMove pan after the preview.
        cameraMove.CachedX = transform.position.x;

        foreach (var path in grid.Paths)
        {
            // Overlapping any path turns the preview red and returns early, so the collision check
            // below cannot turn it green again.
            if(path.Any(node => building.Bounds.Contains(node)))
            {
                spriteRenderer.color = UnityEngine.Color.red;
                return;
            }
        }

        if (collisionCount == 0)
        {
            spriteRenderer.color = UnityEngine.Color.green;
        }
    }

    private void Move(UnityEngine.Vector3 position)
    {
        transform.position = new UnityEngine.Vector3(
                UnityEngine.Mathf.Clamp(position.x, owner.BuildingArea.Min.x, owner.BuildingArea.Max.x),
                UnityEngine.Mathf.Clamp(position.y, owner.BuildingArea.Min.y, owner.BuildingArea.Max.y),
                transform.position.z
            );
    }

    private void OnTriggerEnter(UnityEngine.Collider col)
    {
        // collisionCount counts overlapping triggers, and the preview only turns green again when
        // the last one leaves.
        ++collisionCount;
        spriteRenderer.color = UnityEngine.Color.red;
    }

    private void OnTriggerExit(UnityEngine.Collider col)
    {
        if (--collisionCount == 0)
        {
            spriteRenderer.color = UnityEngine.Color.green;
        }
    }

    private void StartWaiting()
    {
        // Only a green preview can be selected, so red or yellow states ignore clicks.
        if(spriteRenderer.color == UnityEngine.Color.green)
        {
            Click?.Invoke();
            spriteRenderer.color = UnityEngine.Color.yellow;
            waitingForConfirm = true;
        }
    }

    private bool firstClickSkipped = false;

    private void OnMouseDown()
    {
        // The first mouse-down on the preview is always swallowed; only later clicks can select
        // it.
        if(!firstClickSkipped)
        {
            firstClickSkipped = true;
            return;
        }

        if(!justStarted)
        {
            StartWaiting();
        }
    }

    public bool TryConfirm()
    {
        if (!building.TryActivate())
        {
            spriteRenderer.color = UnityEngine.Color.red;
            // Clearing waitingForConfirm lets Update move the preview again after a failed
            // activation.
            waitingForConfirm = false;
            return false;
        }

        spriteRenderer.color = UnityEngine.Color.white;
        // Placement costs the fixed building price, matching the AllowToBuild threshold.
        ControllerCore.Current.Player.Gold -= BuildingsPrice.Price;

        // The Rigidbody and this component are removed while the building itself stays in the
        // scene.
        UnityEngine.Object.Destroy(rb);
        UnityEngine.Object.Destroy(this);

        ControllerCore.Current.Player.BuildingActivated?.Invoke();
        return true;
    }

    public void Cancel()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
