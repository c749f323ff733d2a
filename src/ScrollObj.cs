/*
 * Moves a pooled road object from its spawn point toward its end point on each tick of the game
 * status's stay stream. It returns the object to its config's pool on arrival, on restart, or once
 * the car picks it up. Init subscribes both streams, and the subscriptions are cleared on return,
 * so a reused instance follows only those from its latest Init.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// An object coming down the road: gold, block, oil, fix, skill or boom, as its cfg says.
/// </summary>
public class ScrollObj : PoolableBase
{
    public ScrollObjCfg cfg;

    Vector3 endPos;
    CompositeDisposable disposables = new CompositeDisposable();

    public void Init(ScrollObjCfg acfg, Vector3 startPos, Vector3 aendPos)
    {
        cfg = acfg;
        endPos = aendPos;
        transform.position = startPos;

        cfg.gameStatus.stayStream
            .Subscribe(_ => Move())
            .AddTo(disposables);
        cfg.gameStatus.restartState
            .Subscribe(_ => cfg.Return(this))
            .AddTo(disposables);
    }

    void Move()
    {
        // At speed 2.5 and 60 frames a second each step is about 0.042 units. MoveTowards lands
        // exactly on endPos, so the equality below does become true.
        transform.position = Vector3.MoveTowards(transform.position, endPos, cfg.speed * Time.deltaTime);
        if (transform.position == endPos)
        {
            cfg.Return(this);
        }
    }

    public void CarPickEffect()
    {
        if (cfg.score > 0)
        {
            cfg.scoreValue.prop.Value += cfg.score;
            PlayerEffect.Instance.ShowGetMoney(cfg.score);
        }

        if (cfg.health < 0)
        {
            if (cfg.wudiValue.prop.Value)
            {
                // While invincible, a damaging object costs no health and flies off the road
                // instead.
                cfg.ShowFly(transform);
            }
            else
            {
                cfg.healthValue.prop.Value += cfg.health;
                PlayerEffect.Instance.ShowCrash();
                CameraShake.Instance.HitPauseAndCameraShake(0.2f);
            }
        }
        else if (cfg.health > 0)
        {
            // Repair is capped: with 2 of 3 health, a fix giving 1 fills to 3, and a further fix
            // keeps it at 3.
            cfg.healthValue.prop.Value = Mathf.Min(cfg.healthValue.prop.Value + cfg.health, cfg.playerCfg.initHealth);
            PlayerEffect.Instance.ShowRepair();
        }

        if (cfg.oil > 0)
        {
            cfg.oilValue.prop.Value = Mathf.Min(cfg.oilValue.prop.Value + cfg.oil, cfg.playerCfg.initOil);
            PlayerEffect.Instance.ShowOil();
        }

        if (cfg.skillTime > 0)
        {
            cfg.StartSkill();
            PlayerEffect.Instance.ShowSkill(cfg.skillTime);
        }

        // Every pick returns the object, whatever its effect.
        cfg.Return(this);
    }

    public override void OnBeforeRent()
    {
    }

    public override void OnBeforeReturn()
    {
        disposables.Clear();
    }
}
