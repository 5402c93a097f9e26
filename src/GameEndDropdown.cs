/*
 * Binds a UI dropdown to the GameEnds.Instance selection: the dropdown starts at the stored
 * option, and each change casts the new index back to GameEnd and stores it. Listeners are removed
 * in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameEndDropdown : MonoBehaviour {
    public Dropdown dropdown;

    void Start() {
        dropdown.value = (int)GameEnds.Instance.Selected;

        dropdown.onValueChanged.AddListener(delegate {
            ValueChangedHandler(dropdown);
        });
    }

    void Update() {
    }

    void OnDestroy() {
        dropdown.onValueChanged.RemoveAllListeners();
    }

    void ValueChangedHandler(Dropdown _dropdown) {
        Debug.Log("GameEnd DropDown value changed");
        GameEnds.Instance.Selected = (GameEnd)_dropdown.value;
    }
}
