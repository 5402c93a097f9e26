/*
 * Destroys any object whose collider enters this object's trigger volume.
 */
using UnityEngine;

public class DespawnOnCollide : MonoBehaviour {

    void Start() {
	
    }

    void Update() {

    }

    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
