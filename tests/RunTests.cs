/*
 * Plays whole runs through the host's text commands: starting from the menu, hitting road objects,
 * losing by health or oil, the relive offer, the end screen's diamond payout and the score-driven
 * city and colour styles. The static gm holds the latest run's GameManager, and the helper
 * properties read live values from it and from the car.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using Xunit;
using Yomob;

// A run as the example host plays it: the Game scene, the car, the road objects, losing, reliving, the end screen.
public class RunTests
{
    static GameManager gm;
    static int Score => gm.scoreValue.prop.Value;
    static int Health => Play.Find<PlayerControl>().healthValue.prop.Value;
    static float Oil => Play.Find<PlayerControl>().oilValue.prop.Value;
    static bool Invincible => Play.Find<PlayerControl>().wudiValue.prop.Value;
    static GameState State => gm.gameStatus.gameState.Value;

    /// <summary>
    /// Each crash spawns the first block config, a Cone, and hits it; three crashes from the start
    /// of a run end it.
    /// </summary>
    static void Crash(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Play.Spawn(c => c.block_objCfgs[0]);
            Play.Do("hit Cone");
        }
    }

    [Fact]
    public void LaunchMenuStartRunLossAndEndScreen()
    {
        Play.Launch();
        Assert.Contains("DiamondText: 150", Play.Do("look"));
        gm = Play.Run();
        Assert.Equal(GameState.InLevel, State);
        Play.Spawn(c => c.gold_objCfgs[0]);
        Assert.Contains("car hit GoldCoin", Play.Do("hit GoldCoin"));
        Crash(3);
        // After a loss, 1.2 seconds bring up the relive offer; StartOverButton declines it and
        // opens the end screen.
        Play.Do("wait 1.2", "click StartOverButton", "wait 0.5");
        var screen = Play.Do("look");
        Assert.Equal(GameState.EndLose, State);
        // The coin scored 10, a first best score, and it pays 1 diamond on top of 150.
        Assert.Contains("EndScoreText: 10", screen);
        Assert.Contains("NewRecordText: NEW RECORD", screen);
        Assert.Contains("DiamondText: 151", screen);
    }

    [Fact]
    public void EachRoadObjectActsOnTheCarThenGoesBackToItsPool()
    {
        gm = Play.Run();
        var gold = Play.Spawn(c => c.gold_objCfgs[1]);
        Play.Do("hit GoldBag");
        Assert.Equal(100, Score);
        // A used object is deactivated back into its pool and leaves an effect behind.
        Assert.False(gold.gameObject.activeSelf);
        Assert.NotNull(Play.Active("MoneyEffect"));

        Play.Spawn(c => c.fixCfg);
        Play.Do("hit Fix");
        Assert.Equal(3, Health);
        Play.Spawn(c => c.oilCfg);
        Play.Do("hit Oil");
        // Right after the oil pickup the tank is within half a unit of initOil.
        Assert.InRange(Oil, gm.playercfg.initOil - 0.5f, gm.playercfg.initOil);

        Play.Spawn(c => c.boomCfg);
        Play.Do("hit Boom");
        // Boom takes health from 3 to 1, and Time.timeScale is back to 1 once the hit returns.
        Assert.Equal(1, Health);
        Assert.Equal(1, Time.timeScale);
        Play.Spawn(c => c.fixCfg);
        Play.Do("hit Fix");
        Assert.Equal(2, Health);

        Play.Spawn(c => c.skillCfg);
        Play.Do("hit Skill");
        Assert.True(Invincible);
        float oil = Oil;
        Play.Spawn(c => c.block_objCfgs[0]);
        Play.Do("hit Cone");
        // Under wudiValue a cone costs no health and flies off as a FlyingBlock, and oil stops
        // draining.
        Assert.Equal(2, Health);
        Assert.NotNull(Play.Active("FlyingBlock"));
        Play.Do("wait 1");
        Assert.Equal(oil, Oil);
        Play.Spawn(c => c.skillCfg);
        // A second pickup restarts the timer: the car is still invincible 4.5 seconds later and
        // not 8.5 seconds later, and after that oil drains again.
        Play.Do("hit Skill", "wait 4.5");
        Assert.True(Invincible);
        Assert.NotNull(Play.Active("SkillEffect"));
        Play.Do("wait 4");
        Assert.False(Invincible);
        Assert.True(Oil < oil);

        var runner = Play.Spawn(c => c.gold_objCfgs[0]);
        // An object that is never hit goes back to its pool within 4.1 seconds.
        Play.Do("wait 4.1");
        Assert.False(runner.gameObject.activeSelf);
    }

    [Fact]
    public void HealthOrOilAtZeroEndsTheRunAndSmokeAndFireFollowHealth()
    {
        gm = Play.Run();
        // Smoke appears at the second crash and fire at the third, which ends the run.
        Crash(1);
        Assert.Null(Play.Active("Smoke"));
        Crash(1);
        Assert.NotNull(Play.Active("Smoke"));
        Assert.Null(Play.Active("Fire"));
        Crash(1);
        Assert.NotNull(Play.Active("Fire"));
        Assert.Equal(GameState.EndLosePause, State);

        gm = Play.Run();
        // The wait falls half a second short of the remaining oil and 1.1 seconds more end the
        // run, so oil drains about one unit a second.
        Play.Do($"wait {Oil - 0.5f}");
        Assert.Equal(GameState.InLevel, State);
        Play.Do("wait 1.1");
        Assert.Equal(GameState.EndLosePause, State);
    }

    [Fact]
    public void WatchingTheReliveAdGivesTheCarBackOnceARun()
    {
        gm = Play.Run();
        Crash(3);
        Play.Do("wait 1.2");
        Assert.Contains("ReliveAdButton", Play.Do("look"));
        var signals = new List<bool>();
        Play.Find<EndReliveUI>().adsBtn.OnAdsClickRewardObservable().Subscribe(signals.Add);
        Play.Do("click ReliveAdButton");
        // The reward signal fires once with true, and the car comes back with full health and
        // nearly full oil.
        Assert.Equal(new[] { true }, signals);
        Assert.Equal(GameState.InLevel, State);
        Assert.Equal(gm.playercfg.initHealth, Health);
        Assert.True(Oil > gm.playercfg.initOil - 1);

        // The relive is spent, so a second loss goes straight to EndLose with no relive screen.
        Crash(3);
        Play.Do("wait 1.2");
        Assert.Equal(GameState.EndLose, State);
        Assert.Null(Play.Active("ReliveUI"));
    }

    [Fact]
    public void TheReliveClockRunningOutOrASkippedAdEndsTheRun()
    {
        gm = Play.Run();
        Crash(3);
        // Left unclicked for 5 seconds, the offer closes back to EndLosePause, and 1.2 seconds
        // later the run ends.
        Play.Do("wait 5");
        Assert.Equal(GameState.EndLosePause, State);
        Play.Do("wait 1.2");
        Assert.Equal(GameState.EndLose, State);

        gm = Play.Run();
        Crash(3);
        // A skipped ad gives no relive and ends the run at once.
        YomobAds.SkipNext();
        Play.Do("wait 1.2", "click ReliveAdButton");
        Assert.Equal(GameState.EndLose, State);
    }

    [Fact]
    public void TheEndScreenPaysForTheScoreAndKeepsTheBestScore()
    {
        gm = Play.Run();
        gm.scoreValue.prop.Value = 41;
        Crash(3);
        var screen = Play.Do("wait 1.2", "click StartOverButton", "look");
        // Score 41 is a new best and pays 5 diamonds: 150 goes to 155.
        Assert.Contains("DiamondText: 155", screen);
        Assert.Contains("NEW RECORD", screen);

        Play.Do("click RestartButton");
        Assert.Equal(0, Score);
        Assert.Equal(GameState.InLevel, State);
        gm.scoreValue.prop.Value = 30;
        Crash(3);
        screen = Play.Do("wait 1.2", "click StartOverButton", "look");
        // Score 30 is below the kept best of 41 and pays 3: 155 goes to 158.
        Assert.Contains("BestText: BEST 41", screen);
        Assert.DoesNotContain("NEW RECORD", screen);
        Assert.Contains("DiamondText: 158", screen);

        // The diamond ad adds 20; a skipped one adds nothing, and a relaunch over the same folder
        // loads 178 from the save.
        Play.Do("click DiamondAdButton");
        Assert.Equal(178, DataStore.Instance.diamond.Value);
        YomobAds.SkipNext();
        Play.Do("wait 1", "click RestartButton", "wait 1");
        Crash(3);
        Play.Do("wait 1.2", "click StartOverButton", "wait 0.5", "click DiamondAdButton");
        Assert.Equal(178, DataStore.Instance.diamond.Value);
        Play.Launch(false);
        Assert.Equal(178, DataStore.Instance.diamond.Value);
    }

    [Fact]
    public void StylesStepWithTheScoreAndSpecialsComeAtTheirIntervals()
    {
        gm = Play.Run();
        var spawned = new List<SpawnType>();
        gm.spawnTypeValue.prop.Subscribe(t => spawned.Add(t));
        // In the first 8.8 seconds the only special spawn is oil.
        Play.Do("wait 8.8");
        Assert.Equal(new[] { SpawnType.oil }, spawned.Where(t => t != SpawnType.normal));
        // Score 50 steps the city style to 1, 60 steps the colour to 1, and 100 steps the city to
        // 2, which shows City2.
        gm.scoreValue.prop.Value = 50;
        Assert.Equal((1, 0), (gm.cityStyleValue.prop.Value, gm.colorTypeValue.prop.Value));
        gm.scoreValue.prop.Value = 60;
        Assert.Equal((1, 1), (gm.cityStyleValue.prop.Value, gm.colorTypeValue.prop.Value));
        gm.scoreValue.prop.Value = 100;
        Assert.Equal((2, 1), (gm.cityStyleValue.prop.Value, gm.colorTypeValue.prop.Value));
        Assert.NotNull(Play.Active("City2"));
        Play.Do("wait 9");
        Assert.Contains(SpawnType.boom, spawned);
        Assert.Contains(SpawnType.fix, spawned);

        var log = new StringWriter();
        // Console output is captured to check that the end event is logged when the end screen
        // opens.
        Console.SetOut(log);
        Crash(3);
        Play.Do("wait 1.2", "click StartOverButton");
        Assert.Contains("af_event_end", log.ToString());
        spawned.Clear();
        // Nothing spawns while the end screen is up.
        Play.Do("wait 20");
        Assert.Empty(spawned);
        Play.Do("click RestartButton");
        // Restart resets the styles, and a single jump to 100 moves each of them only one step.
        gm.scoreValue.prop.Value = 100;
        Assert.Equal((1, 1), (gm.cityStyleValue.prop.Value, gm.colorTypeValue.prop.Value));
    }
}
