/*
 * Runs one play session. If no MainManager exists, Awake starts the session itself; otherwise
 * MainManager calls StartWith once the scene has loaded. Init loads the current car data into the
 * player config and spawns the player once. It then resets the style indices, enters InLevel, and
 * passes a shared CompositeDisposable to map, UI and player. Finally it starts interval timers
 * that write spawn types. Game state changes drive the rest: Restart runs Init again, EndLose
 * reports the score and clears the shared set, and the pause states switch the time scale.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public GameStatus gameStatus;
    public StartShowCfgValue showStream;

    public I18n i18nDic;

    public SpawnTypeValue spawnTypeValue;

    [HideInInspector]
    public GameUI gameUI;

    public CarCfgDic carCfgDic;
    public PlayerCfg playercfg;
    public GameCfg gameCfg;

    public IntValue cityStyleValue;
    public IntValue colorTypeValue;

    public IntValue scoreValue;

    public Map map;

    public Vector3 initPos;

    PlayerControl player;

    CarData carData;

    public CompositeDisposable disposables = new CompositeDisposable();

    private void Awake()
    {
        Instance = this;

        gameUI = FindObjectOfType<GameUI>();

        // With no MainManager present, the scene's own player, status and text are set up here and
        // the session starts at once.
        if (MainManager.Instance == null) {
            player = FindObjectOfType<PlayerControl>();
            gameStatus.Init();
            i18nDic.Init();
            Init();
        }

        gameStatus.gameState
            .Subscribe(s => OnGameStateChange(s))
            .AddTo(this);

        SetStyleChange(cityStyleValue, gameCfg.scoreChangeCity);
        SetStyleChange(colorTypeValue, gameCfg.socreChangeColor);
    }

    /// <summary>
    /// Sets the style index to 0, then adds 1 each time score divided by scoreBase reaches a new
    /// positive quotient. With scoreBase 100, scores of 0, 150 and 230 give quotients 0, 1 and 2,
    /// so the index goes 0, 1, 2. A scoreBase of 0 or less leaves the index at 0 and never divides
    /// by zero.
    /// </summary>
    void SetStyleChange(IntValue typeValue, int scoreBase)
    {
        typeValue.prop.Value = 0;

        if (scoreBase > 0)
        {
            scoreValue.prop
                    .Select(s => s / scoreBase)
                    .DistinctUntilChanged()
                    .Where( s => s > 0)
                    .Subscribe(type => typeValue.prop.Value += 1)
                    .AddTo(this);
        }
    }

    void OnGameStateChange(GameState s)
    {
        if (s == GameState.Restart) {
            OnRestart();
        } else if (s == GameState.EndLose) {
            string event_id = "af_event_end";
            var p = new System.Collections.Generic.Dictionary<string, string>();
            p.Add("af_content_id", "game");
            p.Add("af_score", scoreValue.prop.Value.ToString());
            AppsFlyer.trackRichEvent(event_id, p);

            // Clear disposes the spawn timers and everything that map, UI and player added to the
            // shared set, and the set can be filled again by the next Init.
            disposables.Clear();
        } else if (s == GameState.InLevelPause) {
            // Pausing freezes scaled time, and returning to InLevel restores normal speed.
            Time.timeScale = 0;
        } else if (s == GameState.InLevel) {
            Time.timeScale = 1;
        }
    }

    public void CheckResult(Vector3 position)
    {
    }

    public void StartWith()
    {
        Init();
    }

    void OnRestart()
    {
        Init();
    }

    /// <summary>
    /// Without current car data the method logs and returns before the state changes or any timer
    /// starts.
    /// </summary>
    void Init()
    {
        string event_id = "af_event_start";
        var param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("af_content_id", "game");
        AppsFlyer.trackRichEvent(event_id, param);
            
        carData = DataStore.Instance.GetCurrentCarData();
        if (carData != null)
        {
            // Gas and health for the chosen car overwrite the shared player config before the
            // player is initialized.
            playercfg.initOil = carCfgDic.GetGas(carData);
            playercfg.initHealth = carCfgDic.GetHp(carData);
            // The player is created at initPos only when none exists, so restarts reuse the same
            // instance.
            if (player == null) {
                player = Instantiate(carCfgDic.GetCarCfg(carData.id).prefab);
                player.transform.position = initPos;
            }
        } else {
            Debug.Log("player carData null");
            return;
        }

        colorTypeValue.prop.Value = 0;
        cityStyleValue.prop.Value = 0;
        gameStatus.gameState.Value = GameState.InLevel;

        // Map, UI and player get the shared set, so an EndLose clear also ends their
        // subscriptions.
        map.Init(disposables);
        gameUI.Init(disposables);
        player.Init(disposables);

        // Each timer joins the shared set, so EndLose stops it, and is also tied to this
        // component, so destroying the manager stops it.
        Observable.Interval(TimeSpan.FromSeconds(gameCfg.oilInterval))
            .Subscribe(_ => OnAddOilScroll() )
            .AddTo(disposables)
            .AddTo(this);

        Observable.Interval(TimeSpan.FromSeconds(gameCfg.fixInterval))
            .Subscribe(_ => OnAddfixScroll() )
            .AddTo(disposables)
            .AddTo(this);

        Observable.Interval(TimeSpan.FromSeconds(gameCfg.skillInterval))
            .Subscribe(_ => OnAddSkillScroll() )
            .AddTo(disposables)
            .AddTo(this);

        // The boom timer ticks from the start but only writes a spawn type once the score reaches
        // boomStartScore.
        Observable.Interval(TimeSpan.FromSeconds(gameCfg.boomInterval))
            .Where(_ => scoreValue.prop.Value >= gameCfg.boomStartScore)
            .Subscribe(_ => OnAddBoomScroll() )
            .AddTo(disposables)
            .AddTo(this);
    }

    /// <summary>
    /// These handlers only write spawnTypeValue, so spawning depends on whatever observes that
    /// value.
    /// </summary>
    void OnAddOilScroll()
    {
        spawnTypeValue.prop.Value = SpawnType.oil;
    }

    void OnAddfixScroll()
    {
        spawnTypeValue.prop.Value = SpawnType.fix;
    }

    void OnAddBoomScroll()
    {
        spawnTypeValue.prop.Value = SpawnType.boom;
    }

    void OnAddSkillScroll()
    {
        spawnTypeValue.prop.Value = SpawnType.skill;
    }
}
