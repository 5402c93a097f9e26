/*
 * Represents one board field whose colour setter tints the face material and flips the field half
 * a turn about its local x axis over 0.3 seconds. A field counts as available while its colour is
 * none, and in that state a token entering its trigger is passed to
 * GameScript.instance.PlaceToken. Hide blows the field away from the last field and destroys it
 * five seconds later, and an outline on the back object is switched on and off to highlight the
 * field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldScript : MonoBehaviour {
    public int index;
    private CardColor _color;
    public GameObject face;
    public GameObject back;
    private cakeslice.Outline outline;

    void Start () {
        // The outline is read from the back object once here; the highlight methods skip it while
        // it is null, as before Start runs or when back has no outline.
        outline = back.GetComponent<cakeslice.Outline>();    
    }

    void Update () {
    }

    void _OnTriggerEnter(Collider col) {
        if (_color == CardColor.none && col.gameObject.CompareTag("token")) { 
            TokenScript token = col.gameObject.GetComponent<TokenScript>(); 
            GameScript.instance.PlaceToken(this, token);
        }
    }

    public CardColor Color {
        set {
            _color = value;
            // Each assignment starts a new flip even when the value is unchanged, and the new
            // colour shows at once while the rotation is still moving.
            StartCoroutine(animateColor(_color));
        }
        get {
            return _color;
        }
    }

    IEnumerator animateColor(CardColor cardColor) {
        float time = 0.3f;
        Material material = face.GetComponent<Renderer>().material;
        material.color = CardColors.MaterialColor(cardColor);
        Quaternion startRotation = transform.localRotation;
        Quaternion endRotation = Quaternion.Euler(Vector3.right * 180);
        float elapsedTime = 0;
        while (elapsedTime <= time) {
            transform.localRotation = Quaternion.Slerp(startRotation, endRotation, elapsedTime/time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The loop stops once elapsedTime passes 0.3, usually after a last step short of t = 1, so
        // the end rotation is set exactly here.
        transform.localRotation = endRotation; 
    }
    
    public bool IsAvailable() {
        return Color == CardColor.none;
    }

    public IEnumerator Hide(FieldScript lastField) {
        Rigidbody body = GetComponent<Rigidbody>();
        body.isKinematic = false;
        // Gravity stays off, so the field drifts on a single push from a point just below the last
        // field, offset by 0.1 on x and z.
        body.useGravity = false;

        // Force relative to last Field
        body.AddExplosionForce(1000, lastField.transform.position + new Vector3(0.1f, -1, 0.1f), 10);
        
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }

    /// <summary>
    /// Turns the field back to zero rotation while its back material fades to black over one
    /// second, then places it 0.11 units lower.
    /// </summary>
    public IEnumerator HideOld() {
        float time = 1.0f;
        Material material = back.GetComponent<Renderer>().material;

        UnityEngine.Color startColor = material.color;

        Vector3 startScale = transform.localScale;
        Vector3 endScale = Vector3.zero;

        Vector3 startPosition = transform.position;
        Vector3 endPosition = transform.position + Vector3.down * 0.11f;

        Quaternion startRotation = transform.localRotation;
        Quaternion endRotation = Quaternion.Euler(Vector3.right * 0);

        float elapsedTime = 0;
            
        while (elapsedTime <= time) {
            transform.localRotation = Quaternion.Slerp(startRotation, endRotation, elapsedTime/time);
            material.color = UnityEngine.Color.Lerp(startColor, UnityEngine.Color.black, elapsedTime/time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        transform.localRotation = endRotation; 
        elapsedTime = 1;

        while (elapsedTime <= time) {
            transform.position = Vector3.Lerp(startPosition, endPosition, elapsedTime/time);    
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.position = endPosition;
    }

    public void Hightlight() {
        Hightlight(UnityEngine.Color.white);
    }

    public void Hightlight(UnityEngine.Color color) {
        if (outline != null) {
            outline.enabled = true;
        }
    }

    public void UnHightlight() {
        if (outline != null) {        
            outline.enabled = false;
        }
    }
}
