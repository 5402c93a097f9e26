using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeAndDestroy : MonoBehaviour {
    public void Perform(float blastForce, Vector3 blastPoint, float blastRadius) {
        StartCoroutine(ExplodeCoroutine(blastForce, blastPoint, blastRadius, 0));
    }

    public void PerformAndDestroy(float blastForce, Vector3 blastPoint, float blastRadius, float destroyAfter) {
        StartCoroutine(ExplodeCoroutine(blastForce, blastPoint, blastRadius, destroyAfter));
    } 

    /// <summary>
    /// Turns the token into a falling physics body before pushing it, otherwise the impulse would
    /// have no effect on a kinematic body.
    /// </summary>
    IEnumerator ExplodeCoroutine(float blastForce, Vector3 blastPoint, float blastRadius, float destroyAfter) {
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.useGravity = true;
        GetComponent<Collider>().isTrigger = false;
        body.AddExplosionForce(blastForce, blastPoint, blastRadius, 1.0f, ForceMode.Impulse);
        
   		yield return new WaitForEndOfFrame();

		// Moved this from the end of th explosion, b/c sometimes the march over all the
		// Tokens takes more than 1 frame, and we don't want the tokens to fall 
		// through the detector
	    gameObject.layer = LayerMask.NameToLayer("tokens");

        // A zero or negative delay leaves the token in the scene.
        if (destroyAfter > 0) {
            yield return new WaitForSeconds(destroyAfter);
            Destroy(gameObject);
        }
	}
}
