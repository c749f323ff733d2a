/*
 * Pooled effect: Init places it and remembers its pool, and OnEnd hands it back.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UniRx;
using DG.Tweening;

public class AnimEffect : MonoBehaviour {
    ObjectPooler<AnimEffect> _pool;

    public virtual void Init(ObjectPooler<AnimEffect> pool, Vector3 position, Quaternion rotation) {
        _pool = pool;
        transform.position = position;
        transform.rotation = rotation;
    }

    protected void OnEnd() {
        if (_pool != null) {
            _pool.Return(this);
            // Cleared so that a repeated OnEnd call does nothing.
            _pool = null;
        }
    }
}
