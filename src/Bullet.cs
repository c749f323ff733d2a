/*
 * Pooled projectile that flies along its rotated right axis and reports its end through an
 * observable. Init sets its color and sprite and returns a stream that fires when the vanish timer
 * elapses or on a collision; both parts stop when the object is disabled. When it hits a
 * Block-layer object with an Enemy, a matching color kills and returns the enemy, while a
 * different color shows a hit-wall effect.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class Bullet : PoolableBase {
    public SpriteRenderer spriteRenderer;
    public BulletCfg cfg;
    public Rigidbody2D rb;

    public int color;

    private Vector3 hitPt = Vector3.zero;

    public virtual void Fly(Transform firePt, float angle) {
        transform.position = firePt.position;
        // Adds angle to the fire point's z rotation, so a set of different angles fans bullets out
        // around it.
        transform.rotation = Quaternion.Euler(firePt.eulerAngles.x, firePt.eulerAngles.y, firePt.eulerAngles.z + angle);
        rb.velocity = transform.right * cfg.speed;
    }

    public IObservable<Unit> Init(int acolor) {
        color = acolor;
        spriteRenderer.sprite = cfg.pics[color];
        
        var vanish = Observable.Timer(TimeSpan.FromSeconds(cfg.vanishTime))
            .TakeUntilDisable(this).Select(_ => Unit.Default);

        var hitWall = gameObject.OnCollisionEnter2DAsObservable()
            .TakeUntilDisable(this).Select(_ => Unit.Default);

        return Observable.Merge(vanish, hitWall);
    }

    public override void OnBeforeRent() {
    }

    public override void OnBeforeReturn() {
    }

    void OnCollisionEnter2D(Collision2D other) {
		if (other.contacts.Length > 0) {
            hitPt.x = other.contacts[0].point.x;
            hitPt.y = other.contacts[0].point.y;
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("Block")) {
            var enemy = other.gameObject.GetComponent<Enemy>();
            if (enemy != null && color != enemy.color) {
                if (other.contacts != null && other.contacts.Length > 0)
                    cfg.ShowHitWall(other.contacts[0], color);
            } else if (enemy != null) {
                enemy.cfg.ShowDead(enemy.transform, color);
                enemy.cfg.Return(enemy);
            }
        }
	}
}
