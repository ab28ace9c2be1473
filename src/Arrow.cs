using UnityEngine;

/// <summary>
/// Motion of an arrow and damage to the opponent.
/// </summary>
sealed class Arrow : MonoBehaviour {
    public int Damage;
    public float Speed;
    public float Directon;
    ///<summary> Avoid Sprite Flip(Scale.x = -1). </summary>
    Vector3 arrowBack = new Vector3(-0.8f, 0.8f, 0.8f);
    Vector3 arrowForward = new Vector3(0.8f, 0.8f, 0.8f);
    ///<summary> If distance to target is less than this value, it's dead. </summary>
    public float MinDist = 2;
    ///<summary> Distance to flight path. </summary>
    public float EndDistance = 200;
    IOwnable target;
    Vector3 targetPosition;

    /// <summary>
    /// With no target, the arrow flies EndDistance along Directon and then vanishes.
    /// </summary>
    public IOwnable Target { set {
            target = value;
            targetPosition = target == null ? 
                transform.position + EndDistance * Vector3.right * Directon
                : target.transform.position;
        } }

    /// <summary>
    /// Measured in the x/z plane, so height differences do not matter.
    /// </summary>
    private float DistanceToTarget => 
        new Vector2(transform.position.x - target.transform.position.x,
                    transform.position.z - target.transform.position.z).magnitude;
    
    void Update() {
        // A live target takes damage once within MinDist, then the arrow hides itself for reuse.
        if (target != null && DistanceToTarget <= MinDist) {
            target.GetPhysicsDamage(Damage);
            Disable();
            return;
        }

        // Aimed at the position captured when the target was set, not the target's current
        // position.
        var direction = targetPosition - transform.position;
        direction = new Vector3(direction.x, 0, direction.z);

        if (direction.x < 0)
            transform.localScale = arrowBack;
        else
            transform.localScale = arrowForward;

        if (direction.magnitude <= MinDist) {
            Disable();
            return;
        }

        transform.Translate(direction.normalized * Speed * Time.deltaTime);
    }

    void Disable() {
        enabled = false;
        gameObject.SetActive(false);
    }
} 
