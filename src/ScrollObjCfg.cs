/*
 * Describes one kind of road object: its prefab, when and how often it appears, its speed and its
 * effect on the car. It also owns the pools its instances and crash effects come from. Init
 * creates the pools once per asset, so repeated calls keep them; Spawn rents and places an
 * instance, and Return puts it back. StartSkill turns invincibility on for skillTime seconds.
 */
using System;
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "ScrollObjCfg", menuName = "Game/ScrollObjCfg", order = 0)]
public class ScrollObjCfg : ScriptableObject
{
    public ScrollObj prefab;
    public int preloadNum = 3;

    public int minScore;
    public float weight = 1f;
    public float speed = 10f;

    [Header("Effect on the car")]
    public int score;
    public int health;
    public float oil;
    public int skillTime;

    public IntValue scoreValue;
    public IntValue healthValue;
    public FloatValue oilValue;
    public BoolValue wudiValue;
    public PlayerCfg playerCfg;
    public GameStatus gameStatus;

    public FlyEffect flyPrefab;
    public AnimEffect waterPrefab;

    ActorPooler<ScrollObj> pool;
    ObjectPooler<FlyEffect> flyPool;
    ObjectPooler<AnimEffect> waterPool;
    IDisposable skillTimer;

    public void Init()
    {
        if (pool == null)
        {
            pool = new ActorPooler<ScrollObj>(prefab);
            // Preloads preloadNum instances, one per frame.
            pool.PreloadAsync(preloadNum, 1).Subscribe();
        }
        // Crash pools exist only for configs given a flyPrefab, and the water pool is made
        // alongside the fly pool.
        if (flyPool == null && flyPrefab != null)
        {
            flyPool = new ObjectPooler<FlyEffect>(flyPrefab);
            waterPool = new ObjectPooler<AnimEffect>(waterPrefab);
        }
    }

    public void Spawn(Vector3 startPos, Vector3 endPos)
    {
        var obj = pool.Rent();
        obj.Init(this, startPos, endPos);
    }

    public void Return(ScrollObj obj)
    {
        pool.Return(obj);
    }

    public void ShowFly(Transform tr)
    {
        if (flyPool != null)
        {
            var fly = flyPool.Rent();
            fly.Init(flyPool, tr.position, tr.rotation, waterPool);
        }
    }

    public void StartSkill()
    {
        wudiValue.prop.Value = true;
        // Disposing the earlier timer restarts the countdown. A second 5-second skill picked 3
        // seconds into the first keeps invincibility until 8 seconds.
        skillTimer?.Dispose();
        skillTimer = Observable.Timer(TimeSpan.FromSeconds(skillTime))
            .Subscribe(_ => wudiValue.prop.Value = false);
    }
}
