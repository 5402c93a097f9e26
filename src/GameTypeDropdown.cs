/*
 * Keeps a UI dropdown in step with the selected game type: it shows the current selection on start
 * and writes the dropdown index back as a GameType on every change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameTypeDropdown : MonoBehaviour
{
    public Dropdown dropdown;

    // Use this for initialization
    void Start () 
    {
        // Index and enum value are cast directly, so the options must follow the order of the
        // GameType values; the value is set before the listener is added, so this does not run the
        // handler.
        dropdown.value = (int) GameTypes.Instance.Selected;
        dropdown.onValueChanged.AddListener(delegate {
            ValueChangedHandler(dropdown);
        });
	}

    void OnDestroy()
    {
        dropdown.onValueChanged.RemoveAllListeners();       
    }

    private void ValueChangedHandler(Dropdown _dropdown)
    {
        Debug.Log("GameType DropDown value changed");
        GameTypes.Instance.Selected = (GameType) _dropdown.value;
    }
}
