/*
 * Spawns up to spawnCount tokens at this position, one per RateOfSpawn seconds, each tinted with
 * spawnColor and placed slightly higher than the last. Update tries to spawn every frame, and the
 * count and time checks decide whether it happens.
 */
using UnityEngine;
using System.Collections.Generic;

public class TokenSpawnScript : MonoBehaviour {

	public int spawnCount = 30;
	public float RateOfSpawn = 1.0f;
	public GameObject tokenPrefab;
	public CardColor spawnColor;

	protected List<GameObject> tokens;
    private float nextSpawn;


	// Use this for initialization
	void Start () {
		tokens = new List<GameObject> ();
	}
	
	// Update is called once per frame
	void Update () {
		Spawn();
	}

	void Spawn()
	{
        // The list only grows here, so spawning stops for good after spawnCount tokens.
        if (tokens.Count < spawnCount && Time.time > nextSpawn)
        {
            // Starts at a tenth of the prefab size; TokenScript.Grow then enlarges it to its full
            // scale.
            Vector3 tokenScale = tokenPrefab.transform.localScale/10;
            GameObject token = Instantiate(
                tokenPrefab,
                transform.position + Vector3.up * (0.6f * tokens.Count / spawnCount),
                Quaternion.identity
            );
            token.transform.localScale = tokenScale;
			token.GetComponent<TokenScript>().SetCardColor(spawnColor);
            tokens.Add(token);
			nextSpawn = Time.time + RateOfSpawn;
        }
	}
}
