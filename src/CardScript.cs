/*
 * Drives a card object. Setting color swaps the front material and applies the Standard shader to
 * both faces, and the locale flips the front face. The card starts kinematic under its parent, and
 * Ragdoll or ThrowToTarget hand it to physics.
 */
using System;
using UnityEngine;

public class CardScript : MonoBehaviour {
    private CardColor _color;
    private Rigidbody body;

    public CardColor color {
        get { return _color; }
        set {
            _color = value;
            // The material is loaded from Resources by the enum's integer value, as card_0, card_1
            // and so on.
            var material = Resources.Load("card_" + (int)_color, typeof(Material)) as Material;

            front.GetComponent<Renderer>().material = material;
            front.GetComponent<Renderer>().material.shader = GetShader();
            back.GetComponent<Renderer>().material.shader = GetShader();
        }
    }

    public GameObject front;
    public GameObject back;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        // Kinematic and without gravity, so the card follows its parent until Ragdoll.
        body.isKinematic = true;
        body.useGravity = false;
    }

    void OnEnable() {
        // Also applies the current locale at once; OnDisable removes the handler.
        LocalizationManager.instance.OnLocaleChanged += SetLocale;
        SetLocale();
    }

    void OnDisable() {
        LocalizationManager.instance.OnLocaleChanged -= SetLocale;
    }

    public void SetLocale() {
        if (LocalizationManager.instance.Language == 0) {
            this.front.transform.localRotation = Quaternion.Euler(90f, 0, 180f);
        } else {
            // Other languages add a 180 degree turn about Y, which shows the front face the other
            // way round.
            this.front.transform.localRotation = Quaternion.Euler(90f, 180, 180f);
        }
    }

    Shader GetShader() {
        return Shader.Find("Standard");
    }

    public void Ragdoll() {
        transform.parent = null;

        body.isKinematic = false;
        body.useGravity = true;
    }

    public void ThrowToTarget(Transform target) {
        Ragdoll();

        var velocity = target.position - transform.position;

        Debug.DrawRay(transform.position, velocity, Color.red, 0.0f);
        // Gives an impulse toward the target with a random magnitude of 0.5 to 1, whatever the
        // distance, plus a random spin of 0.5 to 1.5 about world up.
        body.AddForce(velocity.normalized * UnityEngine.Random.Range(0.5f, 1.0f), ForceMode.Impulse);
        body.AddTorque(Vector3.up * UnityEngine.Random.Range(0.5f, 1.5f), ForceMode.Impulse);
    }
}
