/*
 * Shared gun settings asset that owns one bullet pool and fires numPerFire bullets in a fan
 * centered on the fire point's direction. Because the asset is shared, the pool is built by the
 * first Gun to initialize.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "GunCfg", menuName = "Game/GunCfg", order = 0)]
public class GunCfg : ScriptableObject
{
    public GameStatus gameStatus;

    public float angleBetweenBullet;

    public Bullet bulletPrefab;
    ActorPooler<Bullet> bulletPooler;

    public AudioClip fireSound;

    public float fireInterval = 0.1f;
    
    public int numPerFire = 1;

    public void Init(Gun gun)
    {
        // The pool and bullet config are set up only on the first call, and later guns reuse them.
        if (bulletPooler == null) {
            bulletPooler = new ActorPooler<Bullet>(bulletPrefab, null);
            bulletPooler.PreloadAsync(6, 3).Subscribe();

            bulletPrefab.cfg.Init();
        }
    }

    public void Fire(Gun gun, int color)
    {
        for (int i = 0; i < numPerFire; i++)
        {
            var bullet = bulletPooler.Rent();
            // Each bullet goes back to the pool when the observable returned by its Init emits.
            bullet.Init(color)
                .Subscribe(_ => Return(bulletPooler, bullet));
            bullet.Fly(gun.firePoint, GetAngle(i));
        }
    }

    void Return(ActorPooler<Bullet> bulletPooler, Bullet bullet)
    {
        bulletPooler.Return(bullet);
    }

    /// <summary>
    /// Spreads the bullets evenly around 0. With numPerFire 3 and angleBetweenBullet 10, i = 0, 1,
    /// 2 give -10, 0 and 10, and a single bullet gets 0.
    /// </summary>
    float GetAngle(int i)
    {
        return angleBetweenBullet * i  - angleBetweenBullet * (numPerFire - 1)/2f;
    }
}
