using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu, the garage and the launches, through the example host's Menu scene and the save folder.
public class MenuTests
{
    /// <summary>
    /// Each call launches into a fresh save folder, so the garage always opens on car 0 with 150
    /// diamonds.
    /// </summary>
    static CarSelectUI Garage()
    {
        Play.Launch();
        Play.Do("click GarageButton");
        return Play.Find<CarSelectUI>();
    }

    /// <summary>
    /// This is null when the button's source has played nothing yet. The button is found by name
    /// prefix.
    /// </summary>
    static AudioClip LastClip(string button) => Play.Active(button).GetComponent<AudioSource>().played.LastOrDefault();

    [Fact]
    public void BrowsingWrapsAndOnlyOwnedCarsCanBeDriven()
    {
        var select = Garage();
        Assert.Contains("GarageStartButton,", Play.Do("look"));
        // Going left from index 0 wraps round to the last car, index 2.
        Play.Do("click LeftButton");
        Assert.Equal(2, select.currentCarIndex.Value);
        var screen = Play.Do("look");
        Assert.Contains("PriceText: 300", screen);
        // Car 2 is not owned, so it can be bought but not driven, and the selected car stays 0.
        Assert.Contains("BuyButton, GarageStartButton (not interactable)", screen);
        Assert.Equal(0, DataStore.Instance.currentCarId.Value);

        // 150 diamonds is less than the price of 300, so the purchase is refused with the error
        // clip and nothing is spent.
        Play.Do("click BuyButton");
        Assert.Equal(select.clickErrorClip, LastClip("BuyButton"));
        Assert.Equal(150, DataStore.Instance.diamond.Value);
        // Two steps right wrap round: 2 → 0 → 1.
        Play.Do("click RightButton", "click RightButton");
        Assert.Equal(1, select.currentCarIndex.Value);
        // Buying car 1 also selects it: 150 − 100 = 50.
        Play.Do("click BuyButton");
        Assert.Equal(1, DataStore.Instance.currentCarId.Value);
        Assert.Equal(50, DataStore.Instance.diamond.Value);
        Assert.DoesNotContain("BuyButton", Play.Do("look"));

        Play.Do("click GarageStartButton", "wait 1.5");
        Assert.Equal("Car1(Clone)", Play.Find<PlayerControl>().name);
        // Car 1 starts with 40 oil, the same value the car table gives for its gas at level 0.
        Assert.Equal(40, GameManager.Instance.playercfg.initOil);
    }

    [Fact]
    public void UpgradesShowNowNextAndPriceOrMaxAndRefuseWithoutDiamonds()
    {
        var up = Garage().carUpgrade;
        var screen = Play.Do("look");
        Assert.Contains("HpNowText: 3\n  HpNextText: 4", screen);
        Assert.Contains("HpPriceText: 10", screen);
        Play.Do("click UpgradeHpButton");
        screen = Play.Do("look");
        // One HP level is the maximum, so the panel shows "MAX" and disables the button: 150 − 10
        // = 140.
        Assert.Contains("HpMaxText: 4 MAX", screen);
        Assert.Contains("UpgradeHpButton (not interactable)", screen);
        Assert.Equal(140, DataStore.Instance.diamond.Value);

        DataStore.Instance.diamond.Value = 30;
        // The first gas upgrade costs 20 (30 → 10). The second is refused with the error clip
        // because 10 diamonds is too few.
        Play.Do("click UpgradeGasButton", "click UpgradeGasButton");
        Assert.Equal(up.clickErrorClip, LastClip("UpgradeGasButton"));
        Assert.Equal(10, DataStore.Instance.diamond.Value);
        Assert.Contains("GasNowText: 40\n  GasNextText: 50", Play.Do("look"));
    }

    [Fact]
    public void SoundToggleMutesAndRestoresTheMixerAndMakersPanelOpens()
    {
        Play.Launch();
        var menu = Play.Find<MenuManager>();
        Play.Do("click SoundToggle");
        menu.mixer.GetFloat("MasterVolume", out float vol);
        Assert.Equal(-80, vol);
        Play.Do("click SoundToggle");
        menu.mixer.GetFloat("MasterVolume", out vol);
        Assert.Equal(0, vol);

        // Setting the mixer directly: the rebuilt menu is expected to read its sound state from
        // the mixer, not from the last click.
        menu.mixer.SetFloat("MasterVolume", -80);
        Play.Do("click OptionToggle", "click MakersHomeButton", "wait 1");
        Assert.Contains("SoundToggle off", Play.Do("look"));
        Assert.False(Play.Find<MenuManager>().optionToggle.isOn);
    }

    [Fact]
    public void FirstLaunchCountsARunAfterThreeMinutesLaterLaunchesAtOnce()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Play.Launch();
        Assert.Contains("event_first_launch", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("RunCount"));
        // The first run is only counted once 180 s have passed (178 + 2).
        Play.Do("wait 178");
        Assert.Equal(0, PlayerPrefs.GetInt("RunCount"));
        Play.Do("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("RunCount"));

        log.GetStringBuilder().Clear();
        // Passing false keeps the same save folder, so this launch is not a first launch and is
        // counted at once.
        Play.Launch(false);
        Assert.DoesNotContain("event_first_launch", log.ToString());
        Assert.Equal(2, PlayerPrefs.GetInt("RunCount"));
        Assert.Equal(2, MainManager.Instance.runCount.prop.Value);
    }

    [Fact]
    public void EndScreenHomeAndGarageButtonsGoBackToTheMenu()
    {
        Play.Launch();
        Play.Do("click StartButton", "wait 1.5");
        Play.Find<PlayerControl>().healthValue.prop.Value = 0;
        // About 1.2 s passes between the loss and the end screen, and the scene load needs 1 s.
        Play.Do("wait 1.2", "click StartOverButton", "click GarageButton", "wait 1");
        Assert.NotNull(Play.Active("GaragePanel"));
        Play.Do("click GarageStartButton", "wait 1.5");
        Play.Find<PlayerControl>().healthValue.prop.Value = 0;
        Play.Do("wait 1.2", "click StartOverButton", "click HomeButton", "wait 1");
        Assert.NotNull(Play.Active("MenuPanel"));
        Assert.Null(Play.Active("GaragePanel"));
    }
}
