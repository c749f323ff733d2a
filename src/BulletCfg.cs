/*
 * Bullet settings asset that owns a pool of wrong-color hit effects; Init must run before
 * ShowHitWall rents from it.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "BulletCfg", menuName = "Game/BulletCfg", order = 0)]
public class BulletCfg : ScriptableObject {
    public EnemyDeath shotWrongPrefab;
    public Sprite[] pics;

    public float speed = 10f;
    public float vanishTime = 3f;

    public ObjectPooler<EnemyDeath> shotWrongPooler;

    public void Init() {
        if (shotWrongPooler == null) {
            shotWrongPooler = new ObjectPooler<EnemyDeath>(shotWrongPrefab);
            shotWrongPooler.PreloadAsync(3, 3).Subscribe();
        } 
    }

    public void ShowHitWall(ContactPoint2D contact, int color) {
        var shotWrong = shotWrongPooler.Rent();
        // LookRotation with forward as the viewing axis turns the effect's up direction along the
        // contact normal.
        shotWrong.Init(shotWrongPooler, contact.point, Quaternion.LookRotation(Vector3.forward, contact.normal), color);
    }
}
