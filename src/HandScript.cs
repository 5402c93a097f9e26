/*
 * Deals and animates the local player's hand of four random cards. Start creates and stacks the
 * cards and shares their colors as the player's card colors, which GameScript uses to compute the
 * score. AnimateCards fans the cards out and then enables hover and the shown state. An animation
 * event calls SpawnTokens, which passes control to GameScript to start the round, and PutOffCards
 * turns the cards back and throws them at round end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandScript : MonoBehaviour
{
	/// <summary>
	/// cards and combination are filled in parallel, index for index.
	/// </summary>
	private CardScript[] cards;
	protected CardColor[] combination;
	public GameObject cardPrefab;
	public Transform throwTarget;

    private Collider handCollider;
	private Animator animator;

	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		handCollider = GetComponent<Collider>();
		// Kept disabled until ShowCards, so mouse hover events do not fire before the cards are
		// shown.
		handCollider.enabled = false;

		int numCards = 4;
		cards = new CardScript[numCards];
		combination = new CardColor[numCards];
		AddCards(numCards);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	// Add a random combination to the array.
	void AddCards(int count) 
	{
		for (int i = 0; i < count; i++)
		{
			var cardGameObject = Instantiate(cardPrefab);
			var card = cardGameObject.GetComponent<CardScript>();
			card.color = CardColors.Random();
			
			cardGameObject.transform.parent = transform;
			// each card after another on top of each other
			cardGameObject.transform.localPosition = new Vector3(0, i * 0.01f, 0);
			cardGameObject.transform.localRotation = Quaternion.identity;
			
			cards[i] = card;
			combination[i] = card.color;
		}

		// Written once, after all cards exist, so the player's shared colors match the hand.
		PhotonNetwork.player.SetCardColors(combination);
	}

    public void AnimateCards()
    {
		for (int i = 0; i < cards.Length; i++)
		{
			GameObject card = cards[i].gameObject;
			
			// each card another toss
			Quaternion endRotation = Quaternion.Euler(0f, (i * 1f - 1.5f) * 6f, i * -0.6f);
			
			StartCoroutine(CardRotate(card, endRotation, 0.8f));
		}

		// Starts alongside the rotations: the card sound plays at once, and hover is enabled after
		// 1 second, just after the 0.8 second fan ends.
		StartCoroutine(ShowCards(1f));

    }

    private IEnumerator CardRotate(GameObject card, Quaternion endRotation, float time)
    {
        Quaternion startingRotation = card.transform.localRotation;

        float elapsedTime = 0f;
        while (elapsedTime < time)
        {
            // Interpolates from the starting rotation by the fraction of time elapsed, advancing
            // once per frame.
            card.transform.localRotation = Quaternion.Slerp(startingRotation, endRotation, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
        }

        yield return 0;
    }

    private IEnumerator CardRotateAndThrow(GameObject card, Quaternion endRotation, float time, Transform throwTarget)
    {
        // Waits for the rotation to finish before the throw.
        yield return StartCoroutine(CardRotate(card, endRotation, time));

        card.GetComponent<CardScript>().ThrowToTarget(throwTarget);

        yield return 0;
    }

	private IEnumerator ShowCards(float time)
	{
        GameScript.instance.OnCardShown();
        yield return new WaitForSeconds(time);
        handCollider.enabled = true;
		animator.SetBool("cardsShown", true);
	}

    /* Gets called by animation cards in */
    public void SpawnTokens()
    {
        Debug.Log("Hand SpawnTokens Animation Event");
        GameScript.instance.SpawnTokens();
    }

	public void PutOffCards()
	{
		for (int i = 0; i < cards.Length; i++)
		{
			GameObject card = cards[i].gameObject;

			// Each card turns back to its unrotated pose over 0.55 seconds and is then thrown at
			// throwTarget.
			StartCoroutine(CardRotateAndThrow(card, Quaternion.identity, 0.55f, throwTarget));
		}
	}

	/* Mouse Events */
	public void OnMouseEnter() 
	{
		animator.SetBool("watch", true);
	}

	public void OnMouseExit() 
	{
		animator.SetBool("watch", false);
	}
	
	/// <summary>
	/// Throws every card at once, without the rotation that PutOffCards uses.
	/// </summary>
	public void ThrowCards() 
	{
		Debug.Log("ThrowCards - should be called once");
		foreach (CardScript card in cards)
		{
			card.ThrowToTarget(throwTarget);
		}
	}
}
