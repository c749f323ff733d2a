/*
 * Pooled death effect. Init places it, shows one colored picture and plays a sound, and one second
 * later the effect returns itself to the pool it was given.
 */
using System;
using UnityEngine;
using UniRx;

public class EnemyDeath : MonoBehaviour
{
    private ObjectPooler<EnemyDeath> _pool;

    public GameObject[] pics;
    public AudioClipVolume clipVolume;
    public AudioSource aSource;

    public virtual void Init(ObjectPooler<EnemyDeath> pool, Vector3 position, Quaternion rotation, int color)
    {
        this._pool = pool;
        this.transform.position = position;
        this.transform.rotation = rotation;

        SetColor(color);

        clipVolume.Play(aSource);

        Observable.Timer(TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnEnd());
    }

    /// <summary>
    /// Nulling the pool after the return makes any later call do nothing, so one Init never leads
    /// to two returns.
    /// </summary>
    protected void OnEnd()
    {
        if (this._pool != null)
        {
            this._pool.Return(this);
            this._pool = null;
        }
    }

    /// <summary>
    /// Hides every picture, then shows the one at index c, so c must be a valid index into pics.
    /// </summary>
    void SetColor(int c)
    {
        foreach (var p in pics) {
            p.SetActive(false);
        }

        pics[c].SetActive(true);
    }
}
