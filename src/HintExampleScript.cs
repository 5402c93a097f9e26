/*
 * Pops a panel in and out by scaling it between zero and full size over 0.3 seconds along an eased
 * curve. The panel is activated before it grows and deactivated after it shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintExampleScript : MonoBehaviour
{
    public RectTransform panel;

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }

    private IEnumerator ShowCoroutine()
    {
        float time = 0f;
        float estimatedTime = 0.3f;

        panel.gameObject.SetActive(true);

        // beginning to end...
        while (time <= estimatedTime)
        {
            // Time advances only after the frame, so the first frame uses a fraction of 0 and the
            // panel starts at zero scale.
            panel.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Easing.easeInOutCubic(0f, 1f, time / estimatedTime));

            yield return new WaitForEndOfFrame();

            time += Time.deltaTime;
        }

        // The loop stops once time passes 0.3 seconds without applying a final step, so the scale
        // is snapped to exactly full size.
        panel.localScale = Vector3.one;
    }

    private IEnumerator HideCoroutine()
    {
        float time = 0f;
        float estimatedTime = 0.3f;

        // beginning to end...
        while (time <= estimatedTime)
        {
            panel.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, Easing.easeInOutCubic(0f, 1f, time / estimatedTime));

            yield return new WaitForEndOfFrame();

            time += Time.deltaTime;
        }

        panel.localScale = Vector3.zero;
        // The panel is deactivated only after its scale reaches zero, so the shrink stays visible.
        panel.gameObject.SetActive(false);
    }

    public void Show()
    {
        StartCoroutine(ShowCoroutine());
    }

    public void Hide()
    {
        StartCoroutine(HideCoroutine());
    }
}
