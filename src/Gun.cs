/*
 * Fires bullets when the Jump button is pressed during the game status stay stream, using a
 * three-step color queue. oldColor is the color fired, it is shown on the prepare sprites as the
 * ready color, and color is the next one shown in the fill animator. Each shot shifts the queue
 * and punches the gun's scale.
 */
using UnityEngine;
using UniRx;
using System;
using CnControls;
using System.Linq;
using DG.Tweening;

public class Gun : MonoBehaviour
{
    public GunCfg cfg;
    public Transform firePoint;
    public Animator fillAnimatior;
    public Animator prepareAnimator;
    public SetColors prepareSetColors;
    public AudioSource aSource;

    public Transform gunTrans;

    int color;
    int oldColor;

    private void Awake()
    {
        cfg.Init(this);
    }

    private void Start()
    {
        // Only frames where Jump went down pass, and ThrottleFirst drops presses that come within
        // fireInterval of the last accepted one.
        cfg.gameStatus.stayStream
            .Where(_ => CnInputManager.GetButtonDown("Jump"))
            .ThrottleFirst(TimeSpan.FromSeconds(cfg.fireInterval))
            .Subscribe(_ => Fire())
            .AddTo(this);

        // Int Random.Range excludes its upper bound, so colors are always 0, 1 or 2.
        color = UnityEngine.Random.Range(0, 3);
    }

    void FillColor(int c)
    {
        fillAnimatior.SetFloat("color", c);
        fillAnimatior.SetTrigger("prepare");
    }

    void SetReadyColor(int c)
    {
        prepareSetColors.Set(c);
        prepareAnimator.SetTrigger("prepare");
    }

    /// <summary>
    /// With ready 2 and fill 0, a shot fires 2, makes 0 the ready color and rolls a new fill. The
    /// very first shot fires the default oldColor of 0.
    /// </summary>
    void Fire()
    {
        aSource.PlayOneShot(cfg.fireSound);

        cfg.Fire(this, oldColor);

        oldColor = color;
        SetReadyColor(oldColor);

        color = UnityEngine.Random.Range(0, 3);
        FillColor(color);

        gunTrans.DOPunchScale(-Vector3.one * 0.1f, 0.2f, 10, 1);
    }

}
