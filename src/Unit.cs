/*
 * Base behaviour shared by warriors and workers. Stats come from a UnitInfo, and an optional path
 * of points is walked forwards or backwards, with OnMovingEnd raised at its end. The sprite flips
 * to face the way the unit moves, and food is drained from the owner every second while the unit
 * is enabled. On death the unit plays an animation, lowers the owner's unit count and replaces
 * this component with a Death component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


internal abstract class Unit : IOwnable
{
    public delegate void VoidHandler();

    private UnitInfo unitInfo;
    public bool Moving;
    public VoidHandler OnMovingEnd;

    protected Animator anim;
    private Transform animTransform;
    private Vector3 animScale;
    private LinkedList<Vector2> path;
    private LinkedListNode<Vector2> current;
    private bool reversed;
    private Coroutine subtractFoodCoroutine;

    public UnitInfo UnitInfo
    {
        protected get { return unitInfo; }
        set
        {
            // Setting the info also resets HP and both armour values to their starting values.
            unitInfo = value;
            this.HP = unitInfo.StartHP;
            this.MagicArmor = unitInfo.MagicArmor;
            this.PhysicsArmor = unitInfo.PhysicsArmor;
        }
    }

    public float Speed
    {
        get { return unitInfo.Speed; }
    }

    public UnitType Type
    {
        get { return this.unitInfo.Type; }
    }

    public LinkedList<Vector2> Path
    {
        get { return path; }
        set
        {
            if (value == null)
                return;
            path = value;
            current = path.First;
            Moving = true;
        }
    }

    /// <summary>
    /// Each call flips direction and restarts from that end of the path, so two calls walk the path
    /// forwards again from its first point.
    /// </summary>
    public void ReversePath()
    {
        reversed = !reversed;
        current = reversed ? path.Last : path.First;
        Moving = true;
    }

    /// <summary>
    /// Reading this advances current by one step and turns the sprite toward the new point.
    /// </summary>
    private LinkedListNode<Vector2> MoveNext
    {
        get
        {
            current = reversed ? current.Previous : current.Next;
            if (current != null)
                SetDirection(current.Value.x);
            return current;
        }
    }

    protected override void Start()
    {
        this.anim = GetComponentInChildren<Animator>();
        this.animTransform = anim.transform;
        this.animScale = animTransform.localScale;

        if (current != null)
            this.SetDirection(current.Value.x);
    }

    private void Update()
    {
        if (current == null)
            return;

        var currentPos = current.Value;
        transform.position += Speed * Time.deltaTime * new Vector3(currentPos.x - transform.position.x, currentPos.y - transform.position.y, 0).normalized;
        // The unit keeps going while it is 3 or more units from the current point. Once within 3,
        // the MoveNext read steps to the next point, and only a null result at the path's end
        // stops movement and raises OnMovingEnd.
        if (Moving && ((new Vector2(transform.position.x, transform.position.y) - currentPos).magnitude >= 3 || MoveNext != null)) return;
        Moving = false;
        OnMovingEnd();
    }

    protected override void OnDeath()
    {
        this.anim.Play("Death");
        Owner.UnitCount--;
        this.gameObject.AddComponent<Death>();
        Destroy(this);
    }

    protected void SetDirection(float x)
    {
        // Mathf.Sign returns 1 for zero, so a point straight above or below makes the unit face
        // right.
        animTransform.localScale = new Vector3(Mathf.Sign(x - transform.position.x) * animScale.x, animScale.y, animScale.z);
    }

    protected void SetOwnerDirection()
    {
        animTransform.localScale = new Vector3(Owner.Direction * animScale.x, animScale.y, animScale.z);
    }

    private void OnEnable()
    {
        subtractFoodCoroutine = StartCoroutine(SubtractFood());
    }

    private IEnumerator SubtractFood()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            Owner.Food -= unitInfo.FoodPerSecond;
        }
    }

    /// <summary>
    /// Armour is subtracted flatly, e.g. 10 damage against armour 3 removes 7 HP; damage below
    /// armour removes nothing.
    /// </summary>
    public override void GetMagicDamage(int damage)
    {
        this.HP -= Mathf.Max(0, damage - MagicArmor);
    }

    public override void GetPhysicsDamage(int damage)
    {
        this.HP -= Mathf.Max(0, damage - PhysicsArmor);
    }
}
