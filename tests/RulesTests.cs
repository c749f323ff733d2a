/*
 * Checks the data rules against a launched host: the ciphered save and its reload, buying and
 * upgrading cars with diamonds, car table lookups, pooling, spawn choice by score, remote spawn
 * settings, level steps and weighted clips. After Play.Launch the store starts as a copy of the
 * template with 150 diamonds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: saving, buying and upgrading, the car tables, pools, spawn choice, levels, sounds.
public class RulesTests
{
    static DataStore Store()
    {
        Play.Launch();
        return DataStore.Instance;
    }

    static CarCfg Car(int id) => Resources.FindObjectsOfTypeAll<CarCfgDic>()[0].GetCarCfg(id);

    /// <summary>
    /// Loads the save into a new DataStore.Instance, so older references go stale.
    /// </summary>
    static DataStore Reload()
    {
        DataStore.LoadFromJSONorDefault(Play.Find<MainManager>().dataStoreTemple);
        return DataStore.Instance;
    }

    [Fact]
    public void TheSaveIsCipheredAndLoadsBackElseTheTemplateIsCopied()
    {
        var store = Store();
        var template = Play.Find<MainManager>().dataStoreTemple;
        // Buying car 1 for 100 changes only the copy; the template keeps 150 diamonds and car 1
        // unowned.
        Assert.NotSame(template, store);
        store.BuyCar(Car(1));
        Assert.Equal(150, template.diamond.Value);
        Assert.False(template.carDatas[1].own);

        var text = File.ReadAllText(Path.Combine(Play.Folder, "CatchCash_DataStore_0"));
        // No field name is readable in the save file.
        Assert.DoesNotContain("diamond", text);
        var loaded = Reload();
        Assert.NotSame(store, loaded);
        Assert.Equal((50, 1, true), (loaded.diamond.Value, loaded.currentCarId.Value, loaded.GetCarData(1).own));
    }

    [Fact]
    public void BuyingNeedsEnoughDiamondsAndACarForSale()
    {
        var store = Store();
        // Car 2 costs more than 150, car 0 is owned from the start and id 9 is unknown; no refused
        // buy writes a save.
        Assert.False(store.IsMoneyEnoughBuyCar(Car(2)));
        store.BuyCar(Car(2));
        Assert.False(store.GetCarData(2).own);
        Assert.False(store.IsMoneyEnoughBuyCar(Car(0)));
        var unknown = ScriptableObject.CreateInstance<CarCfg>();
        unknown.id = 9;
        Assert.False(store.IsMoneyEnoughBuyCar(unknown));
        store.BuyCar(unknown);
        Assert.False(File.Exists(Path.Combine(Play.Folder, "CatchCash_DataStore_0")));
        // Car 1 costs 100: 150 goes to 50, and it becomes the current car.
        Assert.True(store.IsMoneyEnoughBuyCar(Car(1)));
        store.BuyCar(Car(1));
        Assert.Equal((50, 1), (Reload().diamond.Value, Reload().currentCarId.Value));
    }

    [Fact]
    public void UpgradesNeedAnOwnedCarDiamondsAndALevelLeft()
    {
        var store = Store();
        // An unowned car can't be upgraded.
        Assert.False(store.IsMoneyEnoughUpgradeGas(Car(1)));
        store.UpgradeGas(Car(1));
        Assert.Equal(0, store.GetCarData(1).gasLevel);
        store.UpgradeGas(Car(0));
        store.UpgradeHp(Car(0));
        // Gas and hp on the owned car 0 each go from level 0 to 1 for 30 diamonds together: 150
        // goes to 120.
        Assert.Equal((1, 1, 120), (Reload().GetCarData(0).gasLevel, Reload().GetCarData(0).hpLevel, Reload().diamond.Value));
        // Fetched again because Reload replaced the instance.
        store = DataStore.Instance;
        // A further hp level is refused even at 120 diamonds.
        Assert.False(store.IsMoneyEnoughUpgradeHp(Car(0)));
        store.UpgradeHp(Car(0));
        Assert.Equal(1, store.GetCarData(0).hpLevel);
        // At 39 diamonds the next gas level is refused and nothing changes.
        store.diamond.Value = 39;
        Assert.False(store.IsMoneyEnoughUpgradeGas(Car(0)));
        store.UpgradeGas(Car(0));
        Assert.Equal((1, 39), (store.GetCarData(0).gasLevel, store.diamond.Value));
    }

    [Fact]
    public void CarTablesGiveGasAndHpByLevel()
    {
        Play.Launch();
        var dic = Resources.FindObjectsOfTypeAll<CarCfgDic>()[0];
        // An unknown id gives index 0.
        Assert.Equal((2, 0), (dic.GetIndex(2), dic.GetIndex(9)));
        Assert.Equal((40, 4), (dic.GetGas(new CarData { id = 1 }), dic.GetHp(new CarData { id = 1 })));
        // Car 1 at level 0 gives 40 gas and 4 hp; car 2 gives 70 gas at gas level 2 and 6 hp at hp
        // level 1.
        Assert.Equal((70, 6), (dic.GetGas(new CarData { id = 2, gasLevel = 2 }), dic.GetHp(new CarData { id = 2, hpLevel = 1 })));
        // A level outside the table gives 0.
        Assert.Equal((0, 0), (dic.GetGas(new CarData { id = 2, gasLevel = 3 }), dic.GetHp(new CarData { id = 2, hpLevel = -1 })));
    }

    [Fact]
    public void PoolsReuseReturnedInstancesAndSkipDestroyedOnes()
    {
        Engine.Reset();
        var prefab = Engine.Prefab("Effect").AddComponent<AnimEffect>();
        var pool = new ObjectPooler<AnimEffect>(prefab);
        // Subscribing starts the preload, and one frame lets it fill.
        UniRx.Observable.Subscribe(pool.PreloadAsync(3, 2));
        Engine.Frame(1 / 60f);
        var a = pool.Rent();
        Assert.True(a.gameObject.activeInHierarchy);
        // A returned instance is deactivated and rented out again first.
        pool.Return(a);
        Assert.False(a.gameObject.activeSelf);
        Assert.Same(a, pool.Rent());
        pool.Return(a);
        // A pooled instance destroyed while waiting is skipped in favour of a fresh one.
        Object.Destroy(a.gameObject);
        var b = pool.Rent();
        Assert.True(b);
        Assert.NotSame(a, b);
    }

    [Fact]
    public void SpawnChoiceFollowsScoreThresholdsWeightsAndSpecialTypes()
    {
        Play.Run();
        var cfg = Play.Find<SpawnPt>().cfg;
        // At score 0 a roll of 0.2 gives GoldCoin and 0.9 gives a Cone.
        Assert.Equal("GoldCoin", cfg.GetObjCfg(0.2f).name);
        Assert.Equal("Cone", cfg.GetObjCfg(0.9f).name);
        // At score 20 the table shifts: 0.1 still gives GoldCoin, 0.2 gives GoldBag and 0.9 gives
        // Barrel.
        cfg.scoreValue.prop.Value = 20;
        Assert.Equal("GoldCoin", cfg.GetObjCfg(0.1f).name);
        Assert.Equal("GoldBag", cfg.GetObjCfg(0.2f).name);
        Assert.Equal("Barrel", cfg.GetObjCfg(0.9f).name);
        // The skill type overrides the roll.
        cfg.Spawn(new Vector3(7, 0, 0), new Vector3(7, -5, 0), SpawnType.skill);
        Assert.Equal("Skill(Clone)", Engine.ActiveObjects().Single(g => g.transform.position == new Vector3(7, 0, 0)).name);
    }

    [Fact]
    public void RemoteSettingsUnderThePrefixReplaceTheDefaultsAndTheIntervalShrinks()
    {
        Play.Launch();
        var cfg = Resources.FindObjectsOfTypeAll<SpawnPtCfg>()[0];
        // Only the key under the SpawnCfg0_ prefix applies: intervalMax becomes 2 and the 9 is
        // ignored.
        Play.Do("remote Other_intervalMax 9", "remote SpawnCfg0_intervalMax 2");
        Assert.Equal((1f, 2f, 10f), (cfg.intervalMin, cfg.intervalMax, cfg.spawnChangeInterval));

        Play.Do("click StartButton", "wait 1.5");
        // The live interval is a private field of SpawnPt.
        var field = typeof(SpawnPt).GetField("intervalMax", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var pt = Play.Find<SpawnPt>();
        Play.Do("wait 10");
        // One 10-second change interval shrinks it from 2 to 1.8.
        Assert.Equal(1.8f, (float)field.GetValue(pt), 3);
        // With wudiValue true, crashes cost no health and oil holds, so the run lasts while the
        // interval falls to intervalMin 1 and stays there.
        Play.Find<PlayerControl>().wudiValue.prop.Value = true;
        Play.Do("wait 40");
        Assert.Equal(1f, (float)field.GetValue(pt), 3);
    }

    [Fact]
    public void LevelsStepThroughMapsThenChapters()
    {
        var level = ScriptableObject.CreateInstance<LevelModel>();
        var maps = new[] { new GameObject().AddComponent<Map>(), new GameObject().AddComponent<Map>() };
        level.chapters = new[] { new OneChapter { Maps = maps }, new OneChapter { Maps = new[] { maps[1] } } };
        level.Init();
        Assert.Same(maps[0], level.GetGameMap());
        level.ChangeTravelTime();
        Assert.Same(maps[1], level.GetGameMap());
        // After the first chapter's last map the chapter advances and the map index resets to 0.
        level.ChangeTravelTime();
        Assert.Equal((1, 0), (level.chapterNum.Value, level.levelNum.Value));
        Assert.False(level.IsEnd());
        // Stepping past the last chapter's only map ends the level.
        level.ChangeTravelTime();
        Assert.True(level.IsEnd());
    }

    [Fact]
    public void ClipsArePickedByWeight()
    {
        var clips = ScriptableObject.CreateInstance<AudioClipVolume>();
        clips.clips = new[] { new AudioCfgWeight { weight = 0, volume = 1 }, new AudioCfgWeight { clip = new AudioClip(), weight = 5, volume = 0.5f } };
        var source = new GameObject().AddComponent<AudioSource>();
        // Over 20 plays the weight-0 entry is never chosen, and the chosen entry's volume goes to
        // the source.
        for (int i = 0; i < 20; i++) clips.Play(source);
        Assert.All(source.played, c => Assert.Same(clips.clips[1].clip, c));
        Assert.Equal(0.5f, source.volume);
    }
}
