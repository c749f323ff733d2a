/*
 * Builds a gun, its bullet prefab and an enemy config from bare components and assets, then drives
 * them by frames, simulated presses and collisions. Bullets and enemies share the bullet config's
 * three sprites, so a colour index from 0 to 2 means the same on both. Build must run first, as it
 * resets the engine and sets the fields the other helpers use.
 */
using System.Linq;
using CnControls;
using UnityEngine;
using Xunit;

// The gun, its coloured bullets and the coloured enemies on block points, built as a scene would hold them.
public class ShooterTests
{
    GunCfg gunCfg;
    EnemyCfg enemyCfg;
    GameStatus status;

    static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

    /// <summary>
    /// Three children, Color0 to Color2, let a test see which colour's picture a death effect
    /// shows.
    /// </summary>
    static EnemyDeath Death(string name)
    {
        var death = Engine.Prefab(name).AddComponent<EnemyDeath>();
        death.pics = new[] { 0, 1, 2 }.Select(i => { var g = new GameObject("Color" + i); g.transform.SetParent(death.transform); return g; }).ToArray();
        death.aSource = death.gameObject.AddComponent<AudioSource>();
        death.clipVolume = Asset<AudioClipVolume>();
        death.clipVolume.clips = new[] { new AudioCfgWeight { clip = new AudioClip(), weight = 1 } };
        return death;
    }

    Gun Build()
    {
        Engine.Reset();
        status = Asset<GameStatus>();
        status.Init();
        status.gameState.Value = GameState.InLevel;
        var score = Asset<IntValue>();

        var bullet = Engine.Prefab("Bullet").AddComponent<Bullet>();
        bullet.spriteRenderer = bullet.gameObject.AddComponent<SpriteRenderer>();
        bullet.rb = bullet.gameObject.AddComponent<Rigidbody2D>();
        bullet.cfg = Asset<BulletCfg>();
        bullet.cfg.pics = new[] { new Sprite(), new Sprite(), new Sprite() };
        bullet.cfg.vanishTime = 1;
        bullet.cfg.shotWrongPrefab = Death("ShotWrong");

        enemyCfg = Asset<EnemyCfg>();
        enemyCfg.prefab = Engine.Prefab("Enemy").AddComponent<Enemy>();
        enemyCfg.prefab.gameObject.layer = LayerMask.NameToLayer("Block");
        enemyCfg.prefab.cfg = enemyCfg;
        enemyCfg.prefab.srenderer = enemyCfg.prefab.gameObject.AddComponent<SpriteRenderer>();
        enemyCfg.prefab.asource = enemyCfg.prefab.gameObject.AddComponent<AudioSource>();
        enemyCfg.prefab.specialEffs = new[] { new GameObject("Special0"), new GameObject("Special1") };
        enemyCfg.blockPics = bullet.cfg.pics;
        enemyCfg.deathPrefab = Death("EnemyDeath");
        enemyCfg.scoreValue = score;

        gunCfg = Asset<GunCfg>();
        gunCfg.gameStatus = status;
        gunCfg.bulletPrefab = bullet;
        gunCfg.numPerFire = 3;
        gunCfg.angleBetweenBullet = 10;
        gunCfg.fireInterval = 0.5f;
        var go = new GameObject("Gun");
        // The object stays inactive while its components are added, so their Awake and OnEnable
        // run only once every field is set.
        go.SetActive(false);
        var gun = go.AddComponent<Gun>();
        gun.cfg = gunCfg;
        gun.firePoint = gun.gunTrans = go.transform;
        gun.fillAnimatior = gun.prepareAnimator = go.AddComponent<Animator>();
        gun.prepareSetColors = go.AddComponent<SetColors>();
        gun.aSource = go.AddComponent<AudioSource>();
        go.SetActive(true);
        Engine.Run(0.2f);
        return gun;
    }

    static Bullet[] Flying() => Engine.ActiveObjects().Select(g => g.GetComponent<Bullet>()).Where(b => b != null).ToArray();

    static void Fire()
    {
        // One frame after pressing Jump lets the gun fire.
        CnInputManager.Press("Jump");
        Engine.Frame(1 / 60f);
    }

    Enemy PutEnemy()
    {
        var pt = new GameObject("BlockPoint").transform;
        // The enemy is placed under the block point and read back after one frame.
        enemyCfg.PutEnemy(new BlockInfo { pt = pt, state = BlockState.onSceen }, null);
        Engine.Frame(1 / 60f);
        return pt.GetChild(0).GetComponent<Enemy>();
    }

    [Fact]
    public void APressFiresASpreadOfBulletsNoFasterThanTheFireInterval()
    {
        Build();
        Fire();
        var bullets = Flying();
        // Three bullets 10 degrees apart leave at 10, 0 and -10 degrees, and each moves at the
        // config's speed; angles above 180 are folded to negative for the ordering.
        Assert.Equal(new[] { 10f, 0f, 350f }, bullets.Select(b => (float)System.Math.Round(b.transform.eulerAngles.z)).OrderByDescending(a => a > 180 ? a - 360 : a));
        Assert.All(bullets, b => Assert.Equal(b.cfg.speed, b.rb.velocity.magnitude, 3));
        // A press within the 0.5-second fireInterval fires nothing; after 0.5 seconds a press
        // fires three more.
        Fire();
        Assert.Equal(3, Flying().Length);
        Engine.Run(0.5f);
        Fire();
        Assert.Equal(6, Flying().Length);
    }

    [Fact]
    public void BulletsGoBackToTheirPoolAfterVanishTimeOrOnACollision()
    {
        Build();
        Fire();
        // A collision returns just that bullet, and the other two vanish after vanishTime 1.
        Engine.Collide(Flying()[0].gameObject, new GameObject("Wall"));
        Assert.Equal(2, Flying().Length);
        Engine.Run(1.1f);
        Assert.Empty(Flying());
    }

    [Fact]
    public void ABulletOfTheEnemysColourKillsItAnotherColourDoesNot()
    {
        Build();
        var enemy = PutEnemy();
        Fire();
        var bullet = Flying()[0];
        // (color + 1) % 3 picks a different colour: a wrong hit shows ShotWrong and the enemy
        // lives.
        bullet.color = (enemy.color + 1) % 3;
        Engine.Collide(bullet.gameObject, enemy.gameObject);
        Assert.NotNull(Play.Active("ShotWrong"));
        Assert.True(enemy.gameObject.activeSelf);

        bullet = Flying()[0];
        bullet.color = enemy.color;
        // A matching colour deactivates the enemy, adds 10 score and shows the death picture of
        // its colour.
        Engine.Collide(bullet.gameObject, enemy.gameObject);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(10, enemyCfg.scoreValue.prop.Value);
        Assert.True(Play.Active("EnemyDeath").GetComponent<EnemyDeath>().pics[enemy.color].activeSelf);
    }

    [Fact]
    public void EnemiesOnScreenAreClearedOnRestart()
    {
        Build();
        var enemy = PutEnemy();
        // Switching to Restart deactivates enemies already on screen.
        status.gameState.Value = GameState.Restart;
        Assert.False(enemy.gameObject.activeSelf);
    }
}
