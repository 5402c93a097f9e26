/*
 * Removes its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour {

    void Start() {
        Destroy(gameObject);
    }

    void Update() {

    }
}
