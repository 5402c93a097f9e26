/*
 * Drops randomly colored cards into physics, one every RateOfSpawn seconds, until spawnCount cards
 * exist. The list is used only to count them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardSpawnScript : MonoBehaviour {
    public int spawnCount = 30;
    public GameObject cardPrefab;

    public float RateOfSpawn = 1f;
    public Vector3 startScale = new Vector3(10f, 10f, 10f);

    protected List<GameObject> cards;
    private float nextSpawn;

    void Start() {
        cards = new List<GameObject>();
    }

    void Update() {
        Spawn();
    }

    void Spawn() {
        if (cards.Count < spawnCount) {
            if (Time.time > nextSpawn) {
                // Random point in a cube of local half-size 0.5, mapped to world space by this
                // transform, including its scale.
                Vector3 spawnPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                spawnPos = transform.TransformPoint(spawnPos * 0.5f);

                // Setting the prefab's scale before Instantiate makes the clone start at
                // startScale.
                cardPrefab.transform.localScale = startScale;
                GameObject cardObject = GameObject.Instantiate(cardPrefab, spawnPos, UnityEngine.Random.rotation);

                CardScript card = cardObject.GetComponent<CardScript>();
                card.color = CardColors.Random();

                card.Ragdoll();

                cards.Add(cardObject);

                // nextSpawn starts at zero, so the first card appears on the first frame.
                nextSpawn = Time.time + RateOfSpawn;
            }
        }
    }
}
