using UnityEngine;
using UnityEngine.UI;

public class HintScript : MonoBehaviour
{
    public Text label;

    /// <summary>
    /// Setting the text shows the hint, unless hints are turned off in the settings.
    /// </summary>
    public string Text
    {
        get { return label.text; }
        set
        {
            label.text = value;
            gameObject.SetActive(GameSettings.ShowHints);
        }
    }
}
