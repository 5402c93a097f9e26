/*
 * Networked visual mirror of a token, driven through Photon RPCs. TokenScript sends ChangeColor
 * once it links to this object, which tints it and scales it up from zero, and Hide when the token
 * leaves the hand, which shrinks and destroys it. The owner's own copy is never drawn.
 */
using UnityEngine;
using System.Collections;

public class TokenForeignScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// We don't want to show the opponent's own spawn, because it's redundant
		if (GetComponent<PhotonView> ().owner.IsLocal)
        {
			// Only the renderer is turned off, so the object still receives RPCs and is moved by
			// the owner.
			GetComponent<Renderer>().enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	[PunRPC]
	public void ChangeColor (int color) {
		// The color travels as an int because it is sent over the network; it is cast back to the
		// enum here.
		GetComponent<Renderer>().material.color = CardColors.MaterialColor((CardColor)color);
		StartCoroutine(Appear());
	}

	[PunRPC]
	public void Hide () {
		StartCoroutine(HideCoroutine());
	}

    public IEnumerator Appear()
    {
        Vector3 startScale = Vector3.zero;
        Vector3 endScale = transform.localScale;

        float elapsedTime = 0;
        float time = 0.3f;
        // The last step can overshoot the duration, so the loop may stop short of endScale; the
        // assignment after it snaps to the exact size.
        while (elapsedTime <= time)
        {
            transform.localScale = Vector3.Slerp(startScale, endScale, elapsedTime / time);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = endScale;
    }

	public IEnumerator HideCoroutine()
	{
		Vector3 startScale = transform.localScale;
		// Shrinks toward a flat, thin shape; the object is destroyed at the end, so no final snap
		// is needed.
		Vector3 endScale = new Vector3 (0.1f, 0.02f, 0.1f);

		float elapsedTime = 0;
		float time = 0.3f;
		while (elapsedTime <= time)
		{
			transform.localScale = Vector3.Slerp (startScale, endScale, elapsedTime / time);

			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		Destroy (gameObject);
	}

}
