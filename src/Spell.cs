using System.Linq;
using UnityEngine;

/// <summary>
/// A mage's spell: strikes the nearest enemy unit or building within the caster's range with magic
/// damage, shows there for a while and goes.
/// </summary>
internal sealed class Spell : MonoBehaviour
{
    public int Damage = 20;

    public Player Owner;
    public Vector3 CasterPosition;
    public float CasterRange;
    /// <summary>
    /// False when nothing was in range.
    /// </summary>
    public bool Casted { get; private set; }

    public void Cast()
    {
        var target = FindObjectsOfType<IOwnable>()
            .Where(o => o.enabled && (o is Unit || o is Building) && o.Owner == Owner.Enemy)
            .Where(o => ((Vector2)(o.transform.position - CasterPosition)).magnitude <= CasterRange)
            .OrderBy(o => ((Vector2)(o.transform.position - CasterPosition)).magnitude)
            .FirstOrDefault();
        if (target == null)
            return;

        transform.position = target.transform.position;
        target.GetMagicDamage(Damage);
        Casted = true;
        gameObject.AddComponent<Death>();
    }
}
