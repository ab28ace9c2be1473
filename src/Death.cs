/*
 * Destroys its game object three seconds after it starts, using a coroutine.
 */
using UnityEngine;
using System.Collections;

class Death : MonoBehaviour {
    const float duration = 3f;

	void Start () {
        StartCoroutine(Die());	
	}

    IEnumerator Die() {
        yield return new WaitForSeconds(duration);
        Destroy(gameObject);
    }
}
