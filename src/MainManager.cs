/*
 * Persistent app controller. It loads saved data, sets up status, text, level model and analytics,
 * counts runs in PlayerPrefs and plays menu or game music. Scene changes go PreLoading, then a 0.3
 * s delay, then Loading, then asset unload, then PostLoading. After that it starts GameManager or
 * opens the menu's garage, depending on the scene name.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainManager : MonoBehaviour
{
    public static MainManager Instance;

    public DataStore dataStoreTemple;
    public GameStatus gameStatus;
    public I18n i18nDic;

    public AudioSource BgmAudioSource;

    public AudioClip menuBgm;
    public AudioClip gameBgm;

    public LevelModel levelModel;

    public IntValue runCount;

    /// <summary>
    /// The object survives scene loads, and everything is prepared before SwitchMenu requests the
    /// menu scene.
    /// </summary>
    protected void Awake() {
        Debug.Log("QualityLevel " + QualitySettings.GetQualityLevel());

        DontDestroyOnLoad(gameObject);
        Instance = this;

        CheckRunTime();
        LoadConfig();
        gameStatus.Init();
        i18nDic.Init();

        levelModel.Init();

        InitAppsFlyer();

        SwitchMenu();
    }

    void InitAppsFlyer()
    {
        Debug.Log("AppsFlyer init");
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
    }

    /// <summary>
    /// The first-launch event is sent once, guarded by the FirstRun flag. A stored run count of 0
    /// is only raised after 180 seconds in the session, so a first session quit after 60 s still
    /// reads 0 next launch; later launches increment at once.
    /// </summary>
    void CheckRunTime()
    {
        if (PlayerPrefs.GetInt("FirstRun", 0) == 0) {
            AppsFlyer.trackEvent("event_first_launch", "1");
            PlayerPrefs.SetInt("FirstRun", 1);
        }

        runCount.prop.Value = PlayerPrefs.GetInt("RunCount", 0);
        Debug.Log("runCount " + runCount.prop.Value);
        if (runCount.prop.Value == 0) {
            Observable.Timer(TimeSpan.FromSeconds(180))
                .Subscribe(_ => IncreaseRunCount());
        } else {
            IncreaseRunCount();            
        }
    }

    /// <summary>
    /// The new count is saved to PlayerPrefs immediately, so the next launch reads it.
    /// </summary>
    void IncreaseRunCount()
    {
        runCount.prop.Value += 1;
        PlayerPrefs.SetInt("RunCount", runCount.prop.Value);
        Debug.Log("IncreaseRunCount " + runCount.prop.Value);
    }

    /// <summary>
    /// nextMap is carried through loading, and the value Garage opens the garage once the menu is
    /// ready.
    /// </summary>
    public void SwitchMenu(string nextMap = null)
    {
        BgmAudioSource.clip = menuBgm;
        BgmAudioSource.Play();
        SwitchScene("Menu", nextMap);
    }

    public void InitStart()
    {
        BgmAudioSource.clip = gameBgm;
        BgmAudioSource.Play();
        SwitchScene("Game", null);
    }

    protected void OnDestroy()
    {
        if (Instance != null) {
            Instance = null;
        }
    }

    /// <summary>
    /// Time.time is the number of seconds since startup, so the event sends the session length as
    /// text.
    /// </summary>
    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit event send");
        
        string event_id = "event_stage_time";
        var param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("stage_time", Time.time.ToString());
        AppsFlyer.trackRichEvent(event_id, param);
    }

    /// <summary>
    /// A request made while already PreLoading is dropped. Otherwise the state changes at once and
    /// loading starts after 0.3 s.
    /// </summary>
    public void SwitchScene(string sceneName, string map)
    {
        if (gameStatus.gameState.Value == GameState.PreLoading) return;
		
        gameStatus.gameState.Value = GameState.PreLoading;
        Observable.Timer(TimeSpan.FromSeconds(0.3f))
            .Subscribe(_ => SwitchSceneAsync(sceneName, map));
    }

    /// <summary>
    /// Last waits for the load to finish. Unused assets are then released, and only after that does
    /// the state become PostLoading and the scene's manager get started.
    /// </summary>
    public void SwitchSceneAsync(string nextSceneName, string nextMap)
	{
        gameStatus.gameState.Value = GameState.Loading;

        SceneManager.LoadSceneAsync(nextSceneName)
            .ToObservable()
            .Last()
            .Subscribe(_ => SceneUnload(nextSceneName, nextMap));
    }

    void SceneUnload(string sceneName, string nextMap)
    {
        Resources.UnloadUnusedAssets()
            .ToObservable()
            .Last()
            .Subscribe(_ => UpdateScenePostload(sceneName, nextMap));
    }

    void UpdateScenePostload(string sceneName, string nextMap)
    {
        gameStatus.gameState.Value = GameState.PostLoading;

        UpdateSceneReady(sceneName, nextMap);
    }

    /// <summary>
    /// Scenes are matched by name prefix. Game scenes restart GameManager through StartWith, and
    /// Menu scenes open the garage only when nextMap is Garage. A missing manager is skipped.
    /// </summary>
    void UpdateSceneReady(string sceneName, string nextMap)
    {
        if (sceneName.StartsWith("Game")) {
            if (GameManager.Instance != null)
                GameManager.Instance.StartWith();
        }else if (sceneName.StartsWith("Menu")) {
            if (MenuManager.menuManager != null)
            {
                if (nextMap == "Garage")
                    MenuManager.menuManager.OnGarageClick();
            }
        }
        
    }

    // data
    void LoadConfig()
    {
        DataStore.LoadFromJSONorDefault(dataStoreTemple);
    }

}
