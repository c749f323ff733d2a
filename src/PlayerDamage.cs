/*
 * Shows effects by health fraction of cfg.initHealth: smoke at 0.61 or below, fire at 0.31 or
 * below. With initHealth 10, health 6 gives 0.6 (smoke only) and health 3 gives 0.3 (both).
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class PlayerDamage: MonoBehaviour {
    public PlayerCfg cfg;
    public IntValue healthValue;
    //烟
    public GameObject smoke;
    //火
    public GameObject fire;

    //初始化
    public void Init(CompositeDisposable disposable) {
        healthValue.prop
            .Subscribe(h => OnHpChange(h))
            .AddTo(disposable)
            .AddTo(this);
    }

    //血量变更
    void OnHpChange(int h) {
        float rate = h / (float) cfg.initHealth;
        fire.SetActive(rate <= 0.31);
        smoke.SetActive(rate <= 0.61);
    }
}
