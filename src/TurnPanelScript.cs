using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Says whose turn it is and counts the turn's seconds down.
/// </summary>
public class TurnPanelScript : MonoBehaviour
{
    public float turnDuration;
    public TurnManager turnManager;
    public Text label;
    public Text secondsLabel;

    void Update()
    {
        // Clamped to 0..turnDuration, then rounded up: 2.1 s left shows 3, an overrun shows 0.
        secondsLabel.text = Mathf.CeilToInt(Mathf.Clamp(turnManager.RemainingSecondsInTurn, 0f, turnDuration)).ToString();
    }

    public void OnTurnBegins(int turn, PhotonPlayer player)
    {
        LocalizationManager localization = LocalizationManager.instance;
        label.text = player.IsLocal
            ? localization.GetLocalizedValue("your turn")
            : localization.GetLocalizedValue("turn of") + " " + player.GetNickOrId();
        // Shown at each turn's start; Close hides it.
        gameObject.SetActive(true);
    }

    public void MissedTurn()
    {
        label.text = LocalizationManager.instance.GetLocalizedValue("missed turn");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
