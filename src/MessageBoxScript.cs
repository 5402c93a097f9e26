using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxScript : MonoBehaviour
{
    public Text label;

    public void ShowMessage(string text)
    {
        label.text = text;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the text and hides the box again after the given seconds.
    /// </summary>
    public void ShowAlert(string text, float seconds)
    {
        ShowMessage(text);
        StartCoroutine(HideAfter(seconds));
    }

    private IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
