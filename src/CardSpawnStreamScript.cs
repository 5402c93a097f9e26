/*
 * Once Spawn is called, fires a stream of randomly colored cards along this object's forward axis,
 * one every RateOfSpawn seconds. It stops when spawnCount cards exist, until Spawn is called
 * again. Each launch plays a sound whose pitch rises with the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardSpawnStreamScript : MonoBehaviour {
    public int spawnCount = 30;
    public GameObject cardPrefab;

    public float RateOfSpawn = 1f;
    public Vector3 startScale = new Vector3(10f, 10f, 10f);
    public float velocityFactor = 30f;

    protected List<GameObject> cards;
    private Vector3 velocityVector;

    private float nextSpawn;
    private bool shouldSpawn;

    public AudioClip audioClip;

    void Start() {
        cards = new List<GameObject>();
    }

    void Update() {

        // Forward direction in world space, with length velocityFactor times the transform's
        // scale.
        velocityVector = transform.TransformPoint(Vector3.forward * velocityFactor) - transform.position;
        Debug.DrawRay(transform.position, velocityVector, Color.red, 0.0f);

        if (shouldSpawn && cards.Count < spawnCount) {
            if (Time.time > nextSpawn) {

                // With 30 cards the pitch goes 0, 1/30, 2/30 and so on, and never reaches 1.
                AudioManager.instance.PlayWithPitch(audioClip, (float) cards.Count / spawnCount);

                cardPrefab.transform.localScale = startScale;
                GameObject cardObject = GameObject.Instantiate(cardPrefab, transform.position, transform.rotation);

                CardScript card = cardObject.GetComponent<CardScript>();
                card.color = CardColors.Random();

                cards.Add(cardObject);
                card.Ragdoll();
                card.GetComponent<Rigidbody>().velocity = velocityVector;
                card.GetComponent<Rigidbody>().AddTorque(new Vector3(0f, 1f, 1f), ForceMode.VelocityChange);

                nextSpawn = Time.time + RateOfSpawn;
            }
        } else {
            // Reaching the count clears shouldSpawn, so more cards need another Spawn call.
            shouldSpawn = false;
        }
    }

    public void Spawn() {
        cards = new List<GameObject>();
        shouldSpawn = true;
    }
}
