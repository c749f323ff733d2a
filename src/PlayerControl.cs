/*
 * Runs the player for one run. Init resets the shared health, oil, score and invincibility values
 * from cfg, then subscribes. Each in-level frame drains oil unless invincible, and oil or health
 * at zero or below moves the game to EndLosePause. Subscriptions are added to both the caller's
 * disposable and this object, so they end when either is disposed.
 */
using System;
using UniRx;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    public PlayerCfg cfg;
    public IntValue healthValue;
    public IntValue scoreValue;
    public FloatValue oilValue;
    public BoolValue wudiValue;
    public Rigidbody2D rb;

    public GameStatus gameStatus;
    public PlayerDamage damageCtrl;

    //初始化
    public void Init(CompositeDisposable disposable) {
        // Values are reset before subscribing because reactive properties emit on subscribe;
        // otherwise the previous run's zero oil or health would trigger a loss at once.
        healthValue.prop.Value = cfg.initHealth;
        oilValue.prop.Value = cfg.initOil;
        scoreValue.prop.Value = 0;
        wudiValue.prop.Value = false;
        //处理每帧状态
        gameStatus.stayStream
            .Subscribe(_ => InlevelUpdate())
            .AddTo(disposable)
            .AddTo(this);
        //游戏失败
        oilValue.prop.CombineLatest(healthValue.prop, (o, h) => o <= 0 || h <= 0)
            .Where(b => b)
            .Subscribe(_ => OnLose())
            .AddTo(disposable)
            .AddTo(this);
        damageCtrl.Init(disposable);
    }

    void OnFireAxis(Vector2 v) {
        rb.AddForce(v * 20);
    }

    //失败
    void OnLose() {
        gameStatus.gameState.Value = GameState.EndLosePause;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Colliding with a ScrollObj triggers its pickup effect.
        var obj = other.collider.GetComponent<ScrollObj>();
        if (obj != null)
        {
            obj.CarPickEffect();
        }
    }

    void InlevelUpdate() {
        if (!wudiValue.prop.Value)
        {
            // Example: oilSpeed 2 at 60 fps drains about 0.033 per frame, or 2 per second. Oil can
            // drop below zero.
            oilValue.prop.Value -= cfg.oilSpeed * Time.deltaTime;
        }
    }
}
