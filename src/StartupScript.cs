using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartupScript : MonoBehaviour {

	public bool goToQuickPlay;

	/// <summary>
	/// We are waiting until the localization script is loaded before continuing.
	/// </summary>
	IEnumerator Start () {
		// This polls once per frame; if the manager never reports ready, no scene is ever loaded.
		while (!LocalizationManager.instance.GetIsReady())
		{
			yield return null;
		}

		if (goToQuickPlay)
		{
			SceneManager.LoadScene("QuickPlay");
		} else
		{
			SceneManager.LoadScene("MainMenu");
		}
	}
}
