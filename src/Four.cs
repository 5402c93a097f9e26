using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Four: Photon.PunBehaviour {
    private Four() { }

    private static readonly Four intstance = new Four();

    /// <summary>
    /// Returns the single instance created by the private constructor.
    /// </summary>
    public static Four GetInstance() {
        return intstance;
    }
}
