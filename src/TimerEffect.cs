/*
 * Pooled effect that returns itself to its pool after time seconds, 1.6 by default.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UniRx;
using DG.Tweening;
using System;

public class TimerEffect : MonoBehaviour {
    ObjectPooler<TimerEffect> _pool;
    public float time = 1.6f;

    public virtual void Init(ObjectPooler<TimerEffect> pool, Vector3 position, Quaternion rotation) {
        _pool = pool;
        transform.position = position;
        transform.rotation = rotation;

        // A new timer starts on every Init.
        Observable.Timer(TimeSpan.FromSeconds(time))
            .Subscribe(_ => {
                OnEnd();
            });
    }

    protected void OnEnd() {
        if (_pool != null) {
            _pool.Return(this);
            // Cleared so that a second OnEnd call does nothing.
            _pool = null;
        }
    }
}
