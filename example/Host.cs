// The host: does Unity's part for the game's scripts. It makes the assets and prefabs in code, builds the
// boot object and the Menu and Game scenes as the editor's scenes would hold them, runs frames and passes
// typed input (clicks, waits, on-screen buttons, collisions, remote settings) to the game.
using System;
using System.Globalization;
using System.Linq;
using CnControls;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Assets made once by MakeAssets and shared. Each scene builder hands the same instances to every
/// script that reads or writes them, which is how those scripts see one another's values: for
/// example, score is raised in ScrollObj.CarPickEffect and read by ScoreUI.
/// </summary>
public static class Host
{
    static DataStore dataStore;
    static CarCfgDic carCfgDic;
    static GameStatus gameStatus;
    static GameCfg gameCfg;
    static PlayerCfg playerCfg;
    static I18n i18n;
    static LevelModel levelModel;
    static IntValue score, health, cityStyle, colorType, runCount;
    static FloatValue oil;
    static BoolValue wudi, noAds;
    static SpawnTypeValue spawnType;
    static StartShowCfgValue showStream;
    static SpawnPtCfg spawnPtCfg;
    static AudioMixer mixer;
    static AudioMixerSnapshot normalSnapshot, pauseSnapshot, skillSnapshot;

    /// <summary>
    /// ScriptableObject types go through CreateInstance rather than a constructor, and the name is
    /// set so the asset can be told apart from others of its type.
    /// </summary>
    static T Asset<T>(string name) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return a;
    }

    /// <summary>
    /// Plain engine objects such as clips, mixers, snapshots and materials need only a
    /// parameterless constructor and a name; nothing else is set on them.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// Every built object goes through here. Passing active as false leaves it switched off, as the
    /// effects and panels are that the game scripts show later.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// withAudio puts an AudioSource on the button's own object. It is used for the buttons whose
    /// UI scripts are also given click clips (upgrade and buy).
    /// </summary>
    static Button Btn(string name, Transform parent, bool withAudio = false)
    {
        var g = Obj(name, parent);
        if (withAudio) g.AddComponent<AudioSource>();
        return g.AddComponent<Button>();
    }

    /// <summary>Makes the assets, registers the scenes and boots the game, as launching the app does.
    /// The seed makes the road the same each time.</summary>
    public static void Start(int seed = 1)
    {
        // The engine is reset before anything is built, and the seed is set before any spawn can
        // draw a random number, so two runs with the same seed see the same road.
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        // Assets must exist before the boot object is wired or a scene is built, since both read
        // the static fields MakeAssets fills.
        MakeAssets();
        // Only the builders are registered here. Each runs when its scene is loaded by name and
        // creates that scene's objects anew from the shared assets.
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);

        var boot = new GameObject("Boot");
        // The boot object stays inactive until every field is set, so MainManager and the other
        // boot components wake with their references in place.
        boot.SetActive(false);
        var main = boot.AddComponent<MainManager>();
        main.dataStoreTemple = dataStore;
        main.gameStatus = gameStatus;
        main.i18nDic = i18n;
        main.BgmAudioSource = boot.AddComponent<AudioSource>();
        main.menuBgm = Art<AudioClip>("MenuBgm");
        main.gameBgm = Art<AudioClip>("GameBgm");
        main.levelModel = levelModel;
        main.runCount = runCount;
        boot.AddComponent<AdsYomob>();
        // RemoteManager receives the one spawn config, the same asset the Game scene's spawn
        // points use.
        boot.AddComponent<RemoteManager>().spawnCfgs = new[] { spawnPtCfg };
        boot.AddComponent<LoadingUI>().coverBg = Obj("Cover", boot.transform).AddComponent<Image>();
        boot.SetActive(true);
        // One second of frames lets the boot scripts act before the first command is read.
        Engine.Run(1);
    }

    static void MakeAssets()
    {
        // Value assets are the channels between scripts: whoever holds the same IntValue,
        // FloatValue or BoolValue sees every change to it, as when ScrollObj writes score, health,
        // oil and the invincibility flag.
        gameStatus = Asset<GameStatus>("GameStatus");
        score = Asset<IntValue>("Score");
        health = Asset<IntValue>("Health");
        cityStyle = Asset<IntValue>("CityStyle");
        colorType = Asset<IntValue>("ColorType");
        runCount = Asset<IntValue>("RunCount");
        oil = Asset<FloatValue>("Oil");
        wudi = Asset<BoolValue>("Wudi");
        noAds = Asset<BoolValue>("NoAds");
        spawnType = Asset<SpawnTypeValue>("SpawnType");
        showStream = Asset<StartShowCfgValue>("StartShow");
        mixer = Art<AudioMixer>("Mixer");
        // 0 dB is an audio mixer's unattenuated level, so sound starts at full volume.
        mixer.SetFloat("MasterVolume", 0);
        normalSnapshot = Art<AudioMixerSnapshot>("Normal");
        pauseSnapshot = Art<AudioMixerSnapshot>("Pause");
        skillSnapshot = Art<AudioMixerSnapshot>("Skill");

        playerCfg = Asset<PlayerCfg>("PlayerCfg");
        playerCfg.oilSpeed = 1;
        gameCfg = Asset<GameCfg>("GameCfg");
        gameCfg.oilInterval = 7;
        gameCfg.fixInterval = 11;
        gameCfg.skillInterval = 16;
        gameCfg.boomInterval = 9;
        gameCfg.boomStartScore = 10;
        gameCfg.diamondRatio = 10;
        gameCfg.scoreChangeCity = 50;
        gameCfg.socreChangeColor = 60;

        i18n = Asset<I18n>("I18n");
        // Two strings for the menu, under the keys start and garage; I18n.Init turns this list
        // into a dictionary.
        i18n.items = new[] { new I18nItem { key = "start", text = "Start" }, new I18nItem { key = "garage", text = "Garage" } };
        levelModel = Asset<LevelModel>("LevelModel");
        // A single chapter with no maps.
        levelModel.chapters = new[] { new OneChapter { Maps = new Map[0] } };

        carCfgDic = Asset<CarCfgDic>("CarCfgDic");
        // MakeCar takes id, price, starting gas and starting hp. Car 1, for example, costs 100,
        // and its gas goes 40, 50, 60 for 0, 20 and 40 diamonds.
        carCfgDic.cars = new[] { MakeCar(0, 0, 30, 3), MakeCar(1, 100, 40, 4), MakeCar(2, 300, 50, 5) };
        dataStore = Asset<DataStore>("DataStore");
        // Only car 0 starts owned, and 150 diamonds covers car 1's price of 100 but not car 2's
        // 300.
        dataStore.carDatas = new[] { new CarData { id = 0, own = true }, new CarData { id = 1 }, new CarData { id = 2 } };
        dataStore.diamond.Value = 150;

        // One flying-block prefab and one water prefab serve every damaging road object; they are
        // set on those objects below.
        var fly = Engine.Prefab("FlyingBlock").AddComponent<FlyEffect>();
        var water = Engine.Prefab("Water").AddComponent<AnimEffect>();
        spawnPtCfg = Asset<SpawnPtCfg>("SpawnPtCfg");
        spawnPtCfg.gameStatus = gameStatus;
        spawnPtCfg.scoreValue = score;
        // Road takes the name, minScore and weight, then the object's effect as
        // ScrollObj.CarPickEffect applies it. A coin adds 10 score and a bag 100; cones and
        // barrels take 1 health and boom takes 2. Fix restores 1 up to the initial health, oil
        // adds 10 up to the initial oil, and skill makes the car invincible for 5 seconds.
        spawnPtCfg.gold_objCfgs = new[] { Road("GoldCoin", 0, 3, scoreGain: 10), Road("GoldBag", 10, 2, scoreGain: 100) };
        spawnPtCfg.block_objCfgs = new[] { Road("Cone", 0, 3, healthGain: -1), Road("Barrel", 20, 1, healthGain: -1) };
        spawnPtCfg.fixCfg = Road("Fix", 0, 0, healthGain: 1);
        spawnPtCfg.oilCfg = Road("Oil", 0, 0, oilGain: 10);
        spawnPtCfg.skillCfg = Road("Skill", 0, 0, skillTime: 5);
        spawnPtCfg.boomCfg = Road("Boom", 0, 0, healthGain: -2);
        // Only objects that hurt the car get fly and water prefabs. ScrollObjCfg.Init builds crash
        // pools only when flyPrefab is set, and ShowFly does nothing without them, so a coin or an
        // oil can never fly off.
        foreach (var c in spawnPtCfg.block_objCfgs.Append(spawnPtCfg.boomCfg)) { c.flyPrefab = fly; c.waterPrefab = water; }
        spawnPtCfg.default_intervalMin = 1;
        spawnPtCfg.default_intervalMax = 3;
        spawnPtCfg.default_spawnChangeInterval = 10;
        spawnPtCfg.default_spawnChangeRatio = 0.2f;
    }

    /// <summary>
    /// Builds a car's config and its prefab, with the prefab's PlayerControl held as the config's
    /// prefab. Every car shares one player config and the same value assets, so whichever car
    /// drives, the UI and road objects read the same health, score and oil.
    /// </summary>
    static CarCfg MakeCar(int id, int price, int gas, int hp)
    {
        var cfg = Asset<CarCfg>("Car" + id);
        cfg.id = id;
        cfg.price = price;
        // The first entry of each upgrade list is the starting level at no cost. For gas 30 the
        // levels are 30, then 40 for 20 diamonds, then 50 for 40.
        cfg.gasCfgs = new[] { new UpdateCfg { target = gas }, new UpdateCfg { diamond = 20, target = gas + 10 }, new UpdateCfg { diamond = 40, target = gas + 20 } };
        cfg.hpCfgs = new[] { new UpdateCfg { target = hp }, new UpdateCfg { diamond = 10, target = hp + 1 } };

        var car = Engine.Prefab("Car" + id);
        // The collider lets the car take part in Engine.Collide when the hit command runs.
        car.AddComponent<Collider2D>();
        var control = car.AddComponent<PlayerControl>();
        control.cfg = playerCfg;
        control.healthValue = health;
        control.scoreValue = score;
        control.oilValue = oil;
        control.wudiValue = wudi;
        control.rb = car.AddComponent<Rigidbody2D>();
        control.gameStatus = gameStatus;
        control.damageCtrl = car.AddComponent<PlayerDamage>();
        control.damageCtrl.cfg = playerCfg;
        control.damageCtrl.healthValue = health;
        // Damage and pickup effects start inactive. Look lists the car's active children as what
        // it is showing, so that list stays empty until a script switches one on.
        control.damageCtrl.smoke = Obj("Smoke", car.transform, false);
        control.damageCtrl.fire = Obj("Fire", car.transform, false);
        var effect = car.AddComponent<PlayerEffect>();
        effect.repair = Obj("RepairEffect", car.transform, false);
        effect.money = Obj("MoneyEffect", car.transform, false);
        effect.crash = Obj("CrashEffect", car.transform, false);
        effect.oil = Obj("OilEffect", car.transform, false);
        effect.skill = Obj("SkillEffect", car.transform, false);
        effect.asource = car.AddComponent<AudioSource>();
        effect.repairClip = Art<AudioClip>("Repair");
        effect.skillClip = Art<AudioClip>("Skill");
        effect.moneyClip = Art<AudioClip>("Money");
        effect.goldClip = Art<AudioClip>("Gold");
        effect.crashClip = Art<AudioClip>("Crash");
        effect.oilClip = Art<AudioClip>("Oil");
        cfg.prefab = control;
        return cfg;
    }

    /// <summary>
    /// Each road kind gets its own prefab whose ScrollObj points back at the config, so a pooled
    /// instance knows its effect and speed. Every kind moves at 2.5 units a second, which takes an
    /// object from y 10 to y -10 in 8 seconds.
    /// </summary>
    static ScrollObjCfg Road(string name, int minScore, float weight, int scoreGain = 0, int healthGain = 0, float oilGain = 0, int skillTime = 0)
    {
        var cfg = Asset<ScrollObjCfg>(name);
        var prefab = Engine.Prefab(name);
        // The hit command skips anything without a collider, so this is what lets it pick a road
        // object.
        prefab.AddComponent<Collider2D>();
        prefab.AddComponent<SpriteRenderer>();
        cfg.prefab = prefab.AddComponent<ScrollObj>();
        cfg.prefab.cfg = cfg;
        cfg.minScore = minScore;
        cfg.weight = weight;
        cfg.speed = 2.5f;
        cfg.score = scoreGain;
        cfg.health = healthGain;
        cfg.oil = oilGain;
        cfg.skillTime = skillTime;
        cfg.scoreValue = score;
        cfg.healthValue = health;
        cfg.oilValue = oil;
        cfg.wudiValue = wudi;
        cfg.playerCfg = playerCfg;
        cfg.gameStatus = gameStatus;
        return cfg;
    }

    /// <summary>
    /// Called twice, for the garage and for the end panel, giving two separate upgrade panels with
    /// the same child names over one car dictionary.
    /// </summary>
    static CarUpgradeUI Upgrades(Transform parent)
    {
        var up = Obj("Upgrades", parent).AddComponent<CarUpgradeUI>();
        up.carCfgDic = carCfgDic;
        up.UpgradeGasButton = Btn("UpgradeGasButton", up.transform, true);
        up.UpgradeHpButton = Btn("UpgradeHpButton", up.transform, true);
        up.gasPriceTxt = Text("GasPriceText", up.transform);
        up.hpPriceTxt = Text("HpPriceText", up.transform);
        up.gasOld = Text("GasNowText", up.transform);
        up.gasNew = Text("GasNextText", up.transform);
        up.hpOld = Text("HpNowText", up.transform);
        up.hpNew = Text("HpNextText", up.transform);
        up.gasMax = Text("GasMaxText", up.transform);
        up.hpMax = Text("HpMaxText", up.transform);
        up.clickClip = Art<AudioClip>("Click");
        up.clickErrorClip = Art<AudioClip>("ClickError");
        return up;
    }

    static void BuildMenu()
    {
        var root = new GameObject("Menu");
        // Built inactive and switched on at the end, so every script sees its wiring when it
        // wakes; the Game scene is built the same way.
        root.SetActive(false);
        var menu = Obj("MenuManager", root.transform).AddComponent<MenuManager>();
        menu.menuObj = Obj("MenuPanel", root.transform);
        // The garage panel starts hidden, so the menu panel is the one shown first.
        menu.GarageObj = Obj("GaragePanel", root.transform, false);
        menu.startBtn = Btn("StartButton", menu.menuObj.transform);
        menu.garageBtn = Btn("GarageButton", menu.menuObj.transform);
        var garageAnim = menu.garageBtn.gameObject.AddComponent<GarageButtonAnim>();
        garageAnim.anim = menu.garageBtn.gameObject.AddComponent<Animator>();
        garageAnim.carCfgDic = carCfgDic;
        menu.diamondAmout = Text("DiamondText", menu.menuObj.transform);
        menu.soundToggle = Obj("SoundToggle", menu.menuObj.transform).AddComponent<Toggle>();
        // Listeners the editor would store in the scene are added by hand. The sound toggle calls
        // MenuManager.OnSoundToggle, and the option toggle shows or hides the makers panel
        // directly.
        menu.soundToggle.onValueChanged.AddListener(menu.OnSoundToggle);
        menu.optionToggle = Obj("OptionToggle", menu.menuObj.transform).AddComponent<Toggle>();
        var makers = Obj("MakersPanel", menu.menuObj.transform, false);
        Text("MakersText", makers.transform, "Made by the CatchCash team");
        makers.AddComponent<MakerList>().homeBtn = Btn("MakersHomeButton", makers.transform);
        menu.optionToggle.onValueChanged.AddListener(makers.SetActive);
        menu.mixer = mixer;

        var garage = menu.GarageObj.transform;
        menu.homeBtn = Btn("HomeButton", garage);
        var select = Obj("CarSelect", garage).AddComponent<CarSelectUI>();
        select.carCfgDic = carCfgDic;
        select.leftButton = Btn("LeftButton", garage);
        select.rightButton = Btn("RightButton", garage);
        select.BuyButton = Btn("BuyButton", garage, true);
        select.carPrice = Text("PriceText", garage);
        // The garage has its own start button, wired to the same MenuManager.OnStartClick as the
        // menu's.
        select.startButton = Btn("GarageStartButton", garage);
        select.startButton.onClick.AddListener(menu.OnStartClick);
        select.clickClip = Art<AudioClip>("Click");
        select.clickErrorClip = Art<AudioClip>("ClickError");
        select.carModelParent = Obj("CarModels", garage).transform;
        // One empty model object per car under carModelParent, named CarModel0 to CarModel2 in
        // dictionary order.
        foreach (var car in carCfgDic.cars) Obj("CarModel" + car.id, select.carModelParent);
        select.carUpgrade = Upgrades(garage);
        root.SetActive(true);
    }

    static void BuildGame()
    {
        var root = new GameObject("Game");
        root.SetActive(false);
        var cam = Obj("Main Camera", root.transform);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraShake>();

        var gm = Obj("GameManager", root.transform).AddComponent<GameManager>();
        gm.gameStatus = gameStatus;
        gm.showStream = showStream;
        gm.i18nDic = i18n;
        gm.spawnTypeValue = spawnType;
        gm.carCfgDic = carCfgDic;
        gm.playercfg = playerCfg;
        gm.gameCfg = gameCfg;
        gm.cityStyleValue = cityStyle;
        gm.colorTypeValue = colorType;
        gm.scoreValue = score;
        // initPos sits below the centre, inside the band the road objects travel from y 10 to y
        // -10.
        gm.initPos = new Vector3(0, -6, 0);
        gm.map = Obj("Map", root.transform).AddComponent<Map>();
        // Three lanes at x -2, 0 and 2; (x + 2) / 2 names them SpawnPt0, SpawnPt1 and SpawnPt2.
        // Each lane's Start and End children mark where its objects appear and where they leave
        // the road.
        gm.map.spawnPts = new[] { -2, 0, 2 }.Select(x =>
        {
            var sp = Obj("SpawnPt" + (x + 2) / 2, gm.map.transform).AddComponent<SpawnPt>();
            sp.initPose = Obj("Start", sp.transform).transform;
            sp.initPose.position = new Vector3(x, 10, 0);
            sp.recyclePos = Obj("End", sp.transform).transform;
            sp.recyclePos.position = new Vector3(x, -10, 0);
            sp.cfg = spawnPtCfg;
            sp.gameStatus = gameStatus;
            sp.scoreValue = score;
            sp.spawnTypeValue = spawnType;
            return sp;
        }).ToArray();

        var ui = Obj("GameUI", root.transform).AddComponent<GameUI>();
        ui.gameStatus = gameStatus;
        ui.nomalSnapshot = normalSnapshot;
        ui.pauseSnapshot = pauseSnapshot;
        ui.playerCfg = playerCfg;
        ui.scoreValue = score;
        ui.healthValue = health;
        ui.oilValue = oil;
        ui.runCount = runCount;
        ui.noAdsValue = noAds;
        // The oil bar is an Image whose fill amount Look reports as a percentage; the HP bar is a
        // RectTransform whose width Look divides by 128.
        ui.oilbar = Obj("OilBar", ui.transform).AddComponent<FloatBarUI>();
        ui.oilbar.barValue = oil;
        ui.oilbar.hpBar = ui.oilbar.gameObject.AddComponent<Image>();
        ui.hpbar = Obj("HpBar", ui.transform).AddComponent<IntBarUI>();
        ui.hpbar.barValue = health;
        ui.hpbar.hpBar = (RectTransform)ui.hpbar.transform;
        var scoreUI = Obj("Score", ui.transform).AddComponent<ScoreUI>();
        scoreUI.scoreValue = score;
        scoreUI.scoreText = Text("ScoreText", scoreUI.transform);

        // The relive panel starts hidden, with a 5-second clock and an ad button of the relive
        // type.
        ui.endReliveUI = Obj("ReliveUI", ui.transform, false).AddComponent<EndReliveUI>();
        ui.endReliveUI.timeClock = Obj("Clock", ui.endReliveUI.transform).AddComponent<Image>();
        ui.endReliveUI.time = 5;
        ui.endReliveUI.adsBtn = Obj("ReliveAd", ui.endReliveUI.transform).AddComponent<AdsButtonObservable>();
        ui.endReliveUI.adsBtn.adsBtn = Btn("ReliveAdButton", ui.endReliveUI.adsBtn.transform);
        ui.endReliveUI.adsBtn.adsType = AdsType.relive;
        ui.endReliveUI.startOverBtn = Btn("StartOverButton", ui.endReliveUI.transform);

        var end = Obj("EndPanel", ui.transform, false).AddComponent<EndUI>();
        ui.endLose = end.gameObject;
        // The restart button is shared: GameUI holds it as a Button and EndUI holds it as a
        // RectTransform.
        ui.restartBtn = Btn("RestartButton", end.transform);
        end.restartBtn = (RectTransform)ui.restartBtn.transform;
        end.scoreObj = (RectTransform)Obj("ScoreBoard", end.transform).transform;
        end.scoreText = Text("EndScoreText", end.scoreObj);
        end.highscoreText = Text("BestText", end.scoreObj);
        end.newRecordObj = Text("NewRecordText", end.scoreObj, "NEW RECORD").gameObject;
        end.diamondAmout = Text("DiamondText", end.transform);
        end.scoreValue = score;
        end.homeBtn = Btn("HomeButton", end.transform);
        end.homeBtnRect = (RectTransform)end.homeBtn.transform;
        end.garageBtn = Btn("GarageButton", end.transform);
        end.newClip = Art<AudioClip>("NewRecord");
        end.loseClip = Art<AudioClip>("Lose");
        end.asourse = end.gameObject.AddComponent<AudioSource>();
        end.gameCfg = gameCfg;
        // The diamond ad button rewards through AdsEarnDiamond, which saves 20 diamonds when the
        // ad pays out.
        end.adsBuyDiamondBtn = Obj("DiamondAd", end.transform).AddComponent<AdsButton>();
        end.adsBuyDiamondBtn.adsBtn = Btn("DiamondAdButton", end.adsBuyDiamondBtn.transform);
        end.adsBuyDiamondBtn.adsType = AdsType.diamond;
        end.adPriceText = Text("AdPriceText", end.adsBuyDiamondBtn.adsBtn.transform);
        end.adsReward = end.adsBuyDiamondBtn.gameObject.AddComponent<AdsEarnDiamond>();
        end.adsReward.adsDiamond = 20;
        end.carUpgrade = Upgrades(end.transform);
        end.bg = end.gameObject.AddComponent<Image>();
        end.nomalSnapshot = normalSnapshot;

        var skill = Obj("SkillAudio", root.transform).AddComponent<SkillAudio>();
        skill.wudiValue = wudi;
        skill.clip = Art<AudioClip>("SkillLoop");
        skill.asource = skill.gameObject.AddComponent<AudioSource>();
        skill.skillSnapshot = skillSnapshot;
        skill.nomalSnapshot = normalSnapshot;
        var explo = Obj("BarExplo", root.transform).AddComponent<BarExplo>();
        explo.explo = Obj("Explosion", explo.transform, false);

        var bg = Obj("Background", root.transform).AddComponent<SwitchBgObj>();
        // Only City0 starts active; Look names the first active City object as the current one.
        bg.bgs = new[] { Obj("City0", bg.transform), Obj("City1", bg.transform, false), Obj("City2", bg.transform, false) };
        bg.styleValue = cityStyle;
        // stands in for the scene's animation event that switches the city when its style changes
        cityStyle.prop.Subscribe(_ => bg.ChangeBg()).AddTo(bg);
        var sky = bg.gameObject.AddComponent<SetGradientMaterialColor>();
        sky.material = Art<Material>("Sky");
        sky.topColors = new[] { new Color(0.2f, 0.4f, 1), new Color(1, 0.5f, 0.2f), new Color(0.1f, 0.1f, 0.3f) };
        sky.bottomColors = new[] { Color.white, new Color(1, 0.9f, 0.6f), new Color(0.3f, 0.2f, 0.5f) };
        sky.colorTypeValue = colorType;
        var road = Obj("Road", root.transform).AddComponent<SetSpritesColor>();
        road.colors = new[] { Color.white, Color.cyan, new Color(1, 0.8f, 0.4f) };
        road.colorTypeValue = colorType;
        Obj("RoadLeft", road.transform).AddComponent<SpriteRenderer>();
        Obj("RoadRight", road.transform).AddComponent<SpriteRenderer>();
        var wheel = Obj("Wheel", root.transform).AddComponent<CircleRotate>();
        wheel.gameStatus = gameStatus;
        root.SetActive(true);
    }

    /// <summary>
    /// Invariant culture with up to two decimals, so 1.5 prints as 1.5, 2 as 2 and 0.333 as 0.33
    /// whatever the machine's locale.
    /// </summary>
    static string Show(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);

    /// <summary>Carries out one typed command and returns what it prints; a click or a hit takes a fifth of a second.</summary>
    public static string Command(string line)
    {
        var result = Do(line);
        // The 0.2 s run lets a click or hit play out before the next command. The prefix is tested
        // on the line as given, before Do trims it.
        if (line.StartsWith("click") || line.StartsWith("hit")) Engine.Run(0.2f);
        return result;
    }

    static string Do(string line)
    {
        // Words are split on spaces with empty entries dropped, so extra spaces do no harm. Only
        // the first two words count, except for remote, which reads a third.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing and change nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        var arg = words.Length > 1 ? words[1] : "";
        // The active objects are listed once, before the command runs, and every lookup below
        // searches that list in order and takes the first match.
        var active = Engine.ActiveObjects().ToArray();
        switch (words[0])
        {
            case "click":
                // Buttons are tried before toggles, and Click reports false for a button that is
                // not interactable.
                var button = active.Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null && b.name == arg);
                if (button != null) return button.Click() ? "clicked " + arg : arg + " is not interactable";
                var toggle = active.Select(g => g.GetComponent<Toggle>()).FirstOrDefault(t => t != null && t.name == arg);
                if (toggle == null) return "no active button or toggle " + arg;
                // Setting isOn raises the toggle's onValueChanged, so its listeners, such as the
                // sound toggle's, run as they would with a real click.
                toggle.isOn = !toggle.isOn;
                return arg + (toggle.isOn ? " on" : " off");
            case "wait":
                // Invariant parsing means wait 0.5 reads a decimal point whatever the locale.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) return "wait takes seconds";
                Engine.Run(seconds);
                return "waited " + arg + " s";
            case "press":
                CnInputManager.Press(arg);
                // One frame at 60 frames a second lets the game read the pressed button.
                Engine.Frame(1 / 60f);
                return "pressed " + arg;
            case "hit":
                var car = active.FirstOrDefault(g => g.GetComponent<PlayerControl>() != null);
                // A name prefix is enough, so hit Cone finds the first active object whose name
                // starts with Cone and that carries a collider, the car excluded.
                var other = active.FirstOrDefault(g => g.name.StartsWith(arg) && g != car && g.GetComponent<Collider2D>() != null);
                // A missing car is reported before a missing target.
                if (car == null) return "no car on the road";
                if (other == null) return "nothing named " + arg + " on the road";
                Engine.Collide(car, other);
                return "car hit " + other.name;
            case "remote":
                // remote needs both a key and a number, as in remote key 2.
                if (words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) return "remote takes a key and a number";
                RemoteSettings.Set(arg, value);
                return "remote " + arg + " = " + words[2];
            case "look":
                return Look(active);
            default:
                return "unknown command " + words[0];
        }
    }

    static string Look(GameObject[] active)
    {
        // Texts come first, one line each. The buttons line is always printed, even with no
        // buttons, while toggles appear only when there are some.
        var lines = active.Select(g => g.GetComponent<TextMeshProUGUI>()).Where(t => t != null).Select(t => $"  {t.name}: {t.text}").ToList();
        var buttons = active.Select(g => g.GetComponent<Button>()).Where(b => b != null).Select(b => b.name + (b.interactable ? "" : " (not interactable)"));
        lines.Add("  buttons: " + string.Join(", ", buttons));
        var toggles = active.Select(g => g.GetComponent<Toggle>()).Where(t => t != null).Select(t => t.name + (t.isOn ? " on" : " off"));
        if (toggles.Any()) lines.Add("  toggles: " + string.Join(", ", toggles));
        var oilBar = active.Select(g => g.GetComponent<FloatBarUI>()).FirstOrDefault(b => b != null);
        var hpBar = active.Select(g => g.GetComponent<IntBarUI>()).FirstOrDefault(b => b != null);
        // A fill of 0.5 prints as 50%, and an HP width of 384 prints as 3.
        if (oilBar != null) lines.Add($"  oil bar: {Show(oilBar.hpBar.fillAmount * 100)}%  HP bar: {Show(hpBar.hpBar.sizeDelta.x / 128)}");
        var car = active.FirstOrDefault(g => g.GetComponent<PlayerControl>() != null);
        if (car != null)
        {
            // GetComponentsInChildren skips inactive children, so this lists only the effects now
            // shown on the car, with the car's own transform dropped.
            var shown = car.transform.GetComponentsInChildren<Transform>().Where(t => t != car.transform).Select(t => t.name);
            lines.Add($"  car: {car.name}  state: {gameStatus.gameState.Value}  invincible: {wudi.prop.Value}  showing: {string.Join(", ", shown)}");
            // Road objects, flying blocks and water effects are listed with their x and y
            // positions, formatted by Show.
            var road = active.Where(g => g.GetComponent<ScrollObj>() != null || g.GetComponent<FlyEffect>() != null || g.GetComponent<AnimEffect>() != null).Select(g => $"{g.name} {Show(g.transform.position.x)},{Show(g.transform.position.y)}");
            lines.Add("  road: " + string.Join("; ", road));
            var city = active.FirstOrDefault(g => g.name.StartsWith("City"));
            lines.Add($"  city style: {cityStyle.prop.Value} ({city?.name})  colour type: {colorType.prop.Value}");
        }
        return string.Join(Environment.NewLine, lines);
    }
}
