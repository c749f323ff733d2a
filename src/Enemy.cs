/*
 * Pooled colored block placed on a map block. Init parents it to the block point, picks one of
 * three colors and, with a 1 in 50 chance each, one of two special effects, then plays an appear
 * sound and a punch tween. On restart, preloading or a win, it returns itself to its config's pool
 * if its block is on screen.
 */
using UnityEngine;
using System;
using UniRx;
using DG.Tweening;

public class Enemy : PoolableBase {
    public EnemyCfg cfg;

    public SpriteRenderer srenderer;
    public AudioSource asource;
    BlockInfo block;

    public ReactiveProperty<EnemyState> state = new ReactiveProperty<EnemyState>(EnemyState.InPool);
    public int color;
    public int specialFlag;
    public GameObject[] specialEffs;

    public void Start() {
        MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.Restart || s == GameState.PreLoading || s == GameState.EndWin)
            .Subscribe(_ => {
                OnGameStateChange();
            }).AddTo(this);
    }

    public void Init(BlockInfo ablock, Map amap) {
        block = ablock;
        transform.parent = block.pt;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        // Range with int bounds excludes the max, so color is 0, 1 or 2, which index blockPics.
        color = UnityEngine.Random.Range(0, 3);
        srenderer.sprite = cfg.blockPics[color];

        foreach (var eff in specialEffs)
            eff.SetActive(false);

        specialFlag = UnityEngine.Random.Range(0, 50);
        if (specialFlag == 1) {
            srenderer.sprite = cfg.specialPic;
            specialEffs[0].SetActive(true);
        } else if (specialFlag == 2) {
            specialEffs[1].SetActive(true);
        }

        asource.PlayOneShot(cfg.appearClip);
        transform.DOPunchPosition(Vector3.one * 0.1f, 0.2f);
    }

    void OnGameStateChange() {
        if (block.state == BlockState.onSceen) {
            cfg.Return(this);
        }
    }

    public override void OnBeforeRent() {
    }

    public override void OnBeforeReturn() {
    }
}
