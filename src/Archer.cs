/*
 * Archer attack: StartAttack reuses or creates one arrow child, places it at the prefab's offset
 * mirrored by the owner's direction, flips its scale toward the target and shows it. EndAttack
 * then gives damage, direction and target to the Arrow component and enables it so it flies.
 */
using UnityEngine;

sealed class Archer : Warrior {
    public GameObject ArrowPrefab;
    GameObject arrowObject;
    Vector3 prefabScale;
    /// <summary>
    /// Sign of the target's x relative to the archer. It is set in StartAttack and read in
    /// EndAttack, so StartAttack must run first.
    /// </summary>
    float direction;

    void Start () {
        base.Start();
        prefabScale = ArrowPrefab.transform.localScale;
    }

    protected override void StartAttack() {
        if (Target == null)
            return;
        if (arrowObject == null)
            arrowObject = Instantiate(ArrowPrefab, transform);

        arrowObject.transform.localPosition
            = new Vector3(
                Owner.Direction * ArrowPrefab.transform.position.x,
                ArrowPrefab.transform.position.y,
                ArrowPrefab.transform.position.z);

        SetDirection(Target.transform.position.x);
        // Gives -1 or 1; 1 when the x values are equal, so the arrow scale is never zero.
        direction = Mathf.Sign(Target.transform.position.x - transform.position.x);
        arrowObject.transform.localScale
            = new Vector3(
                prefabScale.x * direction,
                prefabScale.y,
                prefabScale.z);

        arrowObject.SetActive(true);
    }

    protected override void EndAttack() {
        var arrow = arrowObject.GetComponent<Arrow>();
        arrow.Damage = UnitInfo.Damage;
        arrow.Directon = direction;
        arrow.Target = Target;
        arrow.enabled = true;
    }
}
