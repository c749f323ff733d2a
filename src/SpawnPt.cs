/*
 * Runs spawning for one spawn point. Init starts a coroutine that spawns one object per random
 * wait while the game is in a level, until it is lost, and a timer that shortens the longest wait
 * step by step; both stop with the given disposable or with this component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using UniRx;

public class SpawnPt : MonoBehaviour {
    public Transform initPose;
    public Transform recyclePos;
    public SpawnPtCfg cfg;
    public GameStatus gameStatus;
    public IntValue scoreValue;
    public SpawnTypeValue spawnTypeValue;

    private float intervalMax;

    public void Init(CompositeDisposable disposable) {
        cfg.Init();
        intervalMax = cfg.intervalMax;
        spawnTypeValue.prop.Value = SpawnType.normal;

        Observable.FromCoroutine(RandomWait)
            .Subscribe().AddTo(disposable).AddTo(this);

        Observable.Interval(TimeSpan.FromSeconds(cfg.spawnChangeInterval))
            .Where(_ => gameStatus.gameState.Value == GameState.InLevel)
            .Subscribe(_ => {
                ChangeIntervalMax();
            }).AddTo(disposable).AddTo(this);
    }
    
    private void ChangeIntervalMax() {
        // Each step removes a fixed share of the full range; e.g. min 1, max 3 and ratio 0.1 lower
        // the max by 0.2 each time until it reaches min.
        float up = (cfg.intervalMax - cfg.intervalMin) * cfg.spawnChangeRatio;
        intervalMax = Mathf.Max(intervalMax - up, cfg.intervalMin);
    }

    IEnumerator RandomWait() {
        while(gameStatus.gameState.Value != GameState.EndLose) {
            if(gameStatus.gameState.Value == GameState.InLevel) {
                cfg.Spawn(initPose.position, recyclePos.position, spawnTypeValue.prop.Value);
                // A special type applies to one spawn only.
                spawnTypeValue.prop.Value = SpawnType.normal;
                yield return new WaitForSeconds(UnityEngine.Random.Range(cfg.intervalMin, intervalMax));
            } else {
                yield return null;
            }
        }
    }
}
