/*
 * Drag-and-release launcher. While the fire input is held, an arrow follows the aim axis. On
 * release, the body gets an impulse along that axis and its velocity is watched. Once the body is
 * slow enough it is stopped, and its position is passed to GameManager.CheckResult.
 */
using UnityEngine;
using UniRx;
using System;

public class FireControl : MonoBehaviour
{
    public SpriteRenderer arrowSprite;
    public Rigidbody2D rb;
    public float baseImpulse = 10;
    public float speedThreshold = 1;

    public BoolValue firePress;
    public Vector2Value fireAxis;
    Vector3 scaleV = Vector3.one;

    private void Start()
    {
        this.firePress.prop.Subscribe(b => OnFirePress(b))
                .AddTo(this);
        this.fireAxis.prop.Subscribe(v => OnFireAxis(v))
                .AddTo(this);
    }

    /// <summary>
    /// A release with a zero axis launches nothing, and the arrow is visible only while the input
    /// is pressed.
    /// </summary>
    void OnFirePress(bool b)
    {
        if (b == false && fireAxis.prop.Value != Vector2.zero) {
            rb.AddForce(fireAxis.prop.Value * baseImpulse, ForceMode2D.Impulse);

            // Velocity is sampled every frame, but the throttle passes at most one sample per 0.5
            // s. The first sample under speedThreshold ends the watch, errors are ignored, and the
            // subscription ends with this component.
            rb.ObserveEveryValueChanged(r => r.velocity)
                .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                .Where(v => v.magnitude < speedThreshold)
                .First()
                .Subscribe(v => OnStop(), ex => {})
                .AddTo(this);
        }
        
        arrowSprite.gameObject.SetActive(b);
    }

    /// <summary>
    /// Crossing forward with v turns v 90 degrees in the XY plane and uses the result as the
    /// arrow's up, so the arrow's x axis lies along v. The x scale is three times the axis length,
    /// so a length of 0.5 gives 1.5.
    /// </summary>
    void OnFireAxis(Vector2 v)
    {
        var dir = Vector3.Cross(Vector3.forward, v);
        arrowSprite.transform.localRotation = Quaternion.LookRotation(Vector3.forward, dir);
        scaleV.x = v.magnitude * 3;
        arrowSprite.transform.localScale = scaleV;
    }

    void OnStop()
    {
        Debug.Log("stop");
        rb.velocity = Vector2.zero;
        GameManager.Instance.CheckResult(transform.position);
    }
}
