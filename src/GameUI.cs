/*
 * Drives the in-game lose flow. When the shared game state becomes EndLosePause, the mix is
 * paused. One second later, either a relive offer shows or the end screen opens with state
 * EndLose. The offer resolves through AfterAdsReward: a rewarded ad restores health and oil and
 * returns to InLevel, while the countdown or start over leads to the end screen. The restart
 * button moves the state to Restart and resets the relive count and score.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Audio;
using UniRx;

public class GameUI : MonoBehaviour
{
    public GameStatus gameStatus;
    public Button restartBtn;
    public GameObject endLose;
    public FloatBarUI oilbar;
    public IntBarUI hpbar;
    public AudioMixerSnapshot nomalSnapshot;
    public AudioMixerSnapshot pauseSnapshot;

    public PlayerCfg playerCfg;
    public IntValue scoreValue;
    public IntValue healthValue;
    public FloatValue oilValue;
    public IntValue runCount;
    public BoolValue noAdsValue;

    CompositeDisposable disposables = new CompositeDisposable();
    /// <summary>
    /// Holds the subscriptions of the current relive offer; cleared in AfterAdsReward so a finished
    /// offer cannot act again.
    /// </summary>
    CompositeDisposable reliveDisposable = new CompositeDisposable();

    public EndReliveUI endReliveUI;
    /// <summary>
    /// Relives used this run; a relive is offered only while it is 0, and OnRestart resets it.
    /// </summary>
    int reliveValue = 0;

    void Start()
    {
        restartBtn.OnClickAsObservable().ThrottleFirst((TimeSpan.FromSeconds(2))).Subscribe(_ => OnRestart()).AddTo(this);
        gameStatus.gameState.Subscribe(x => OnGameStatusChange(x)).AddTo(this);
    }

    /// <summary>
    /// The bars' subscriptions go into the caller's disposable, so they end when that disposable is
    /// cleared or disposed.
    /// </summary>
    public void Init(CompositeDisposable gamedisposable)
    {
        oilbar.Init(playerCfg.initOil, gamedisposable);
        hpbar.Init(gamedisposable);
    }

    void OnGameStatusChange(GameState s)
    {
        if (s == GameState.EndLosePause)
        {
            OnEndLosePause();
        }
    }

    void OnEndLosePause()
    {
        PauseSound();

        if (reliveValue == 0 && AdsYomob.Instance != null && AdsYomob.Instance.IsReady(AdsType.relive))
        {
            Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                ShowEndReliveUI();
            });
        }
        else
        {
            Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                AfterLose();
            });
        }


    }

    void ShowEndReliveUI()
    {
        endReliveUI.gameObject.SetActive(true);

        // The countdown ending counts as declining the relive.
        var cancel = endReliveUI.CountObservable().Subscribe(_ =>
        {
            AfterAdsReward(false);
        }).AddTo(this);

        // A relive click stops the countdown so it cannot end the run; the outcome then comes from
        // the ad reward result below.
        endReliveUI.OnReliveClick().First().Subscribe(_ =>
        {
            cancel.Dispose();
        }, ex => { }).AddTo(reliveDisposable).AddTo(this);

        endReliveUI.adsBtn.OnAdsClickRewardObservable().Subscribe(b =>
        {
            AfterAdsReward(b);
        }).AddTo(reliveDisposable).AddTo(this);

        endReliveUI.OnStartOverClick().First().Subscribe(_ =>
        {
            cancel.Dispose();
            AfterAdsReward(false);
        }, ex => { }).AddTo(reliveDisposable).AddTo(this);


    }

    void AfterAdsReward(bool reward)
    {
        endReliveUI.gameObject.SetActive(false);
        reliveDisposable.Clear();

        if (reward)
        {
            OnRelive();
        }
        else
        {
            AfterLose();
        }
    }

    void AfterLose()
    {

        ShowEndUI();
    }



    void ShowEndUI()
    {
        gameStatus.gameState.Value = GameState.EndLose;
        endLose.gameObject.SetActive(true);
    }

    void OnRelive()
    {
        reliveValue++;
        NormalSound();
        healthValue.prop.Value = playerCfg.initHealth;
        oilValue.prop.Value = playerCfg.initOil;

        gameStatus.gameState.Value = GameState.InLevel;
        PlayerEffect.Instance.ShowOil();
        PlayerEffect.Instance.ShowRepair();


    }


    void OnRestart()
    {
        OnRestartProcess();

        reliveValue = 0;
        scoreValue.prop.Value = 0;
    }

    void OnRestartProcess()
    {
        endReliveUI.gameObject.SetActive(false);

        // Skips the reset when the state is already Restart, so it does not run twice.
        if (gameStatus.gameState.Value != GameState.Restart)
        {
            NormalSound();
            disposables.Clear();
            endLose.gameObject.SetActive(false);
            gameStatus.gameState.Value = GameState.Restart;
        }
    }

    public void PauseSound()
    {
        pauseSnapshot.TransitionTo(1f);
    }
    public void NormalSound()
    {
        nomalSnapshot.TransitionTo(1f);
    }
}
