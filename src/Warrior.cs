/*
 * Soldier unit that serves in a gathering, an army, an enemy area as attacker, or its own area as
 * defender. Each late update it moves toward a single destination point. It deals physical damage
 * when its sprite shows the configured attack frame, and on death it notifies the holder it
 * belongs to.
 */
using UnityEngine;

internal class Warrior : Unit
{
    public PlayerArea AttackArea;
    private Army army;
    private ArmyGathering gathering;
    private Vector2? destination;
    private IOwnable target;
    private bool started;
    private float stopRadius = 3f;
    private SpriteRenderer sp;
    private PlayerArea defendArea;


    public ArmyGathering Gathering
    {
        get { return gathering; }
        set
        {
            gathering = value;
            if (value != null)
                gathering.PotentialUnits++;
        }
    }

    public Army Army
    {
        get { return army; }
        set
        {
            // Joining an army can happen before Unity calls Start, so setup runs here first; the
            // started flag keeps it from running twice.
            if (!started)
                Start();
            army = value;
            this.SetOwnerDirection();
            // In an army, the warrior stops at its attack range from the destination instead of
            // the default 3.
            stopRadius = this.UnitInfo.Range;
            if (army == null)
                Target = null;
        }
    }

    public Vector2 Destination
    {
        set { destination = value; }
    }

    public IOwnable Target
    {
        get { return target; }
        set
        {
            // A held target is never replaced directly; it must be cleared with null first.
            // Setting a target also moves the destination to the target's current position.
            if (target != null && value != null)
                return;
            target = value;
            if (value != null)
                destination = value.transform.position;
        }
    }

    public PlayerArea DefendArea
    {
        private get { return defendArea; }
        set
        {
            defendArea = value;
            if (defendArea != null)
                defendArea.AddDefender(this);
        }
    }

    protected void Start()
    {
        if (started)
            return;
        base.Start();
        this.OnMovingEnd += () =>
        {
            if (gathering != null)
            {
                gathering.Visit(this);
            }
        };

        started = true;
        sp = GetComponentInChildren<SpriteRenderer>();
    }

    protected override void OnDeath()
    {
        base.OnDeath();
        // The checks run in order, so only the first non-null holder is told.
        if (gathering != null)
            gathering.PotentialUnits--;
        else if (army != null)
            army.RemoveWarrior(this);
        else if (AttackArea != null)
            AttackArea.RemoveAttacker(this);
        else if (DefendArea != null)
            DefendArea.RemoveDefender(this);
    }

    private void LateUpdate()
    {
        if (UnitInfo == null)
            return;

        // Damage is tied to the animation: it is dealt in any late update where the shown sprite's
        // name equals StartAttackFrame.
        if (sp.sprite.name == UnitInfo.StartAttackFrame)
            StartAttack();

        if (sp.sprite.name == UnitInfo.EndAttackFrame)
            EndAttack();

        
        if (destination != null)
        {
            var dest = destination.Value;
            transform.position += (Vector3)(Speed * Time.deltaTime * (dest - (Vector2)transform.position).normalized);
            SetDirection(dest.x);

            if (((Vector2)transform.position - dest).magnitude < stopRadius)
            {
                destination = null;
            }
        }
        PlayAnim();
    }

    protected virtual void StartAttack()
    {
        if (target != null)
            target.GetPhysicsDamage(UnitInfo.Damage);
    }

    protected virtual void PlayAnim()
    {
        if (Moving || destination != null)
            anim.Play("Walk");
        else if (target != null)
            anim.Play("Attack");
        else
            if (Army != null)
                anim.Play(Army.Idle ? "Idle" : "Walk");
            else
                anim.Play("Idle");
    }

    protected virtual void EndAttack()
    {
    }
}
