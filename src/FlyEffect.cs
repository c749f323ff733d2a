/*
 * Pooled effect that jumps in one arc of height 5 over 1 second to a random x 5 to 15 units away,
 * then spawns a water effect where it lands and returns to its pool.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UniRx;
using DG.Tweening;
using System;

public class FlyEffect : MonoBehaviour {
    ObjectPooler<FlyEffect> _pool;
    ObjectPooler<AnimEffect> _waterEffectPool;
    /// <summary>
    /// Init rewrites only x, so y and z stay 0.5 and 0.
    /// </summary>
    Vector3 jumpTarget = new Vector3(-20f, 0.5f, 0f);

    public virtual void Init(ObjectPooler<FlyEffect> pool, Vector3 position, Quaternion rotation, ObjectPooler<AnimEffect> waterEffectPool) {
        _pool = pool;
        _waterEffectPool = waterEffectPool;
        transform.position = position;
        transform.rotation = rotation;
        // An identity rotation sends it left and any other rotation sends it right; e.g. from x 0
        // it lands between -15 and -5.
        if (rotation == Quaternion.identity) {
            jumpTarget.x = position.x + UnityEngine.Random.Range(-15f, -5f);
        } else {
            jumpTarget.x = position.x + UnityEngine.Random.Range(5f, 15f);
        }
        transform.DOJump(jumpTarget, 5f, 1, 1f).onComplete = OnEnd;
    }

    protected void OnEnd() {
        ShowWaterEffect(jumpTarget);
        if (_pool != null) {
            _pool.Return(this);
            _pool = null;
        }
    }

    public void ShowWaterEffect(Vector3 startPos) {
        if (_waterEffectPool != null) {
            var eff = _waterEffectPool.Rent();
            eff.Init(_waterEffectPool, startPos, Quaternion.identity);
        }
    }
}
