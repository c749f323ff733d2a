/*
 * Enemy settings asset that owns the enemy pool and the death animation pool, creating and
 * preloading both on the first PutEnemy. ShowDead plays the death animation if a death prefab
 * exists and always adds 10 to the score.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "EnemyCfg", menuName = "Game/EnemyCfg", order = 0)]
public class EnemyCfg : ScriptableObject {
    public Enemy prefab;
    public EnemyDeath deathPrefab;
    public AudioClip appearClip;
    public Sprite[] blockPics;
    public Sprite specialPic;
    public IntValue scoreValue;
    public ContactFilter2D filter2D;
    public int preloadNum = 5;
    public float searchRadius = 5f;

    ActorPooler<Enemy> enemyPool;
    ObjectPooler<EnemyDeath> deadAnimPool;

    void Init() {
        if (enemyPool == null) {
            enemyPool = new ActorPooler<Enemy>(prefab);
            enemyPool.PreloadAsync(preloadNum, 1).Subscribe();
        }

        // The death pool is optional; without a deathPrefab, ShowDead only adds to the score.
        if (deadAnimPool == null && deathPrefab != null) {
            deadAnimPool = new ObjectPooler<EnemyDeath>(deathPrefab);
            deadAnimPool.PreloadAsync(preloadNum, 1).Subscribe();
        }
    }

    public void PutEnemy(BlockInfo pt, Map map) {
        Init();
        var enemy = enemyPool.Rent();
        enemy.Init(pt, map);
    }

    public void Return(Enemy enemy) {
        // Relies on Init having run through at least one earlier PutEnemy call.
        enemyPool.Return(enemy);
    }

    public void ShowDead(Transform tr, int color) {
        if (deadAnimPool != null) {
            var anim = deadAnimPool.Rent();
            anim.Init(deadAnimPool, tr.position, tr.rotation, color);
        }
        scoreValue.prop.Value += 10;
    }
}
