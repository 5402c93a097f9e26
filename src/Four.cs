using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Four: Photon.PunBehaviour {
    private Four() { }

    private static Four intstance;

    /// <summary>
    /// Returns the single instance, added to a game object of its own on first use.
    /// </summary>
    public static Four GetInstance() {
        if (intstance == null) {
            intstance = new GameObject("Four").AddComponent<Four>();
        }
        return intstance;
    }
}
