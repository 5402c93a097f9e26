/*
 * Local, physics-driven token that follows an attractor transform and keeps a networked
 * TokenForeignScript mirror in step with it. Start tints it and grows it from the small size set
 * by the spawner. Assigning ForeignScript colors the mirror through an RPC. Clearing InHand hides
 * the mirror, and ShrinkAndDestroy flies the token into a field and removes both objects.
 */
using UnityEngine;
using System.Collections;

public class TokenScript : MonoBehaviour {

	public CardColor cardColor;

	public Transform _attractor;


    public Vector3 tokenScale = new Vector3(0.4f, 0.025f, 0.4f);
	protected bool _inHand;

	protected TokenForeignScript _foreignScript;

    protected float attractForce = 20;

	public Transform attractor
	{
		get{ return _attractor; }
		set{
            // A light body (0.02) while attracted, so it is easily pulled along; it falls back to
            // 0.5 when the attractor is cleared.
            gameObject.GetComponent<Rigidbody>().mass = value == null? 0.5f: 0.02f;
            _attractor = value;
        }
	}



	void Start () {
		SetCardColor (cardColor);

        StartCoroutine(Grow());
	}
	
	// Update is called once per frame
	void Update () {
		// Copies pose every frame so the other player sees the mirror where this token is.
		if (_foreignScript)
		{
			_foreignScript.transform.position = transform.position;
			_foreignScript.transform.rotation = transform.rotation;
		}
        if(attractor != null)
        {
                VelocityAttach();
        }
	}

	public TokenForeignScript ForeignScript {
		get { 
			return _foreignScript;
		}
		set {
			_foreignScript = value;
			// Assigning null here would fail, because the RPC needs the mirror's PhotonView.
			PhotonView photonView = PhotonView.Get (_foreignScript);
			photonView.RPC ("ChangeColor", PhotonTargets.All, (int)this.cardColor);
		}
	}

public bool InHand {
		get { 
			return _inHand;
		}
		set {
			_inHand = value;
			// Only leaving the hand hides the mirror; the reference is cleared so later changes do
			// not send a second Hide.
			if (_inHand == false && _foreignScript)
			{
				PhotonView photonView = PhotonView.Get (_foreignScript);
				photonView.RPC ("Hide", PhotonTargets.All);
				_foreignScript = null;
			}
		}
	}

	public void SetCardColor(CardColor color)
	{
		cardColor = color;

		Material material = GetComponent<Renderer>().material;
		material.color = CardColors.MaterialColor(color);
	}

    public IEnumerator Grow()
    {
        Vector3 startScale = transform.localScale;
        Vector3 endScale = tokenScale;

        float elapsedTime = 0;
        float time = 0.2f;
        while (elapsedTime <= time)
        {
            // Grows from whatever scale the token started with; tokens from TokenSpawnScript start
            // at a tenth of prefab size.
            transform.localScale = Vector3.Slerp(startScale, endScale, elapsedTime/time);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = endScale;
    }

	public IEnumerator ShrinkAndDestroy(GameObject field)
	{
		// Kinematic so physics and the attractor velocity no longer fight the scripted flight into
		// the field.
		GetComponent<Rigidbody>().isKinematic = true;
		Vector3 startScale = transform.localScale;
		Vector3 startLocation = transform.position;
		Quaternion startRotation = transform.rotation;
		Vector3 endScale = tokenScale/5;
		Vector3 endLocation = field.transform.position;
		Quaternion endRotation = field.transform.rotation;

		// We need to shut down the other player's object both graphically and logically
		if (_foreignScript)
		{
			// The mirror is destroyed across the network before the animation starts, so it does
			// not linger while this token shrinks.
			PhotonNetwork.Destroy(_foreignScript.gameObject);
			_foreignScript = null;
		}

		float elapsedTime = 0;
		float time = 0.8f;
		while (elapsedTime <= time)
		{
			transform.localScale = Vector3.Slerp(startScale, endScale, elapsedTime/time);
			transform.position = Vector3.Slerp(startLocation, endLocation, elapsedTime/time);
			transform.rotation = Quaternion.Slerp(startRotation, endRotation, elapsedTime/time);

			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		Destroy(gameObject);
	}

    private void VelocityAttach()
    {
        Vector3 direction = attractor.position - transform.position;
        // The speed is proportional to the distance: 0.1 units away gives 2 units per second, so
        // the token slows as it closes in.
        gameObject.GetComponent<Rigidbody>().velocity = direction * attractForce;
    }

    private void MoveTowardAttach()
    {       
        Vector3 targetPosition = Vector3.MoveTowards(gameObject.transform.position, attractor.position, attractForce);
        gameObject.GetComponent<Rigidbody>().MovePosition(targetPosition);
    }


}
