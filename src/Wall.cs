/*
 * HitWallSignal streams 2D collisions on this object, keeping only those that pass
 * Utility.CheckLayer against mask.
 */
using System;
using UniRx;
using UnityEngine;
using UniRx.Triggers;

public class Wall : MonoBehaviour
{
    public LayerMask mask;
    //碰撞到地板
    public IObservable<Collision2D> HitWallSignal()
    {
        return this
            .OnCollisionEnter2DAsObservable()
            .Where(col => Utility.CheckLayer(col, mask));
    }
}
