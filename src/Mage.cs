/*
 * A warrior that casts a random spell prefab at the end of an attack. After each cast it blocks
 * further casts until a coroutine clears the flag after CooldownSeconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mage behaviour.
/// Casts a random spell, then waits for a cooldown.
/// </summary>
class Mage : Warrior {
    public GameObject[] SpellPrefabs;
    public float CooldownSeconds = 20f;
    bool cooldownEnd = true;

    IEnumerator WaitCoolDown() {
        yield return new WaitForSeconds(CooldownSeconds);
        cooldownEnd = true;
    }

    protected override void PlayAnim() {
        // While cooling down in a fighting army, the idle animation replaces the attack one.
        if (Army != null && !cooldownEnd && Army.Fighting) {
            anim.Play("Idle");
        }
        else {
            base.PlayAnim();
        }
    }

    protected override void StartAttack() {
    }

    protected override void EndAttack() {
        if (!cooldownEnd)
            return;
        var spell = Instantiate(SpellPrefabs[Random.Range(0, SpellPrefabs.Length)]).GetComponent<Spell>();
        spell.enabled = true;
        spell.Owner = Owner;
        spell.CasterPosition = transform.position;
        spell.CasterRange = UnitInfo.Range;
        spell.Cast();
        // A spell that did not cast is destroyed, but the cooldown still starts.
        if (!spell.Casted)
            Destroy(spell.gameObject);
        cooldownEnd = false;
        StartCoroutine(WaitCoolDown());
    }
}
