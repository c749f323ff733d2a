/*
 * Runs the game-over screen each time it is enabled. It compares the score with the best score in
 * PlayerPrefs, converts the score into diamonds saved through DataStore, prepares the ad reward
 * button and refreshes the upgrade panel for the current car before animating in. OnDisable
 * returns the animated parts to their hidden start, so the next enable plays the same entrance.
 * The home and garage buttons switch menus through MainManager and return the audio mixer to its
 * normal snapshot.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Playables;
using TMPro;
using UniRx;
using DG.Tweening;
using UnityEngine.Audio;

public class EndUI : MonoBehaviour
{
    public TextMeshProUGUI highscoreText;
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI adPriceText;
    public TextMeshProUGUI diamondAmout;
    public IntValue scoreValue;
    public GameObject newRecordObj;
    public Button homeBtn;
    public Button garageBtn;
    public AudioClip newClip;
    public AudioClip loseClip;
    public AudioSource asourse;
    public GameCfg gameCfg;
    public AdsEarnDiamond adsReward;
    public AdsButton adsBuyDiamondBtn;

    public CarUpgradeUI carUpgrade;

    public RectTransform scoreObj;
    public RectTransform restartBtn;
    public RectTransform homeBtnRect;
    public Image bg;

    public AudioMixerSnapshot nomalSnapshot;

    private void Start()
    {
        // ThrottleFirst keeps only the first click in each 2 second window.
        homeBtn.OnClickAsObservable().ThrottleFirst((TimeSpan.FromSeconds(2))).Subscribe(_ => OnHomeBtn()).AddTo(this);
        garageBtn.OnClickAsObservable().ThrottleFirst((TimeSpan.FromSeconds(2))).Subscribe(_ => OnGarageBtn()).AddTo(this);
        adsBuyDiamondBtn.rewardInterface = adsReward;
    }
    private void OnEnable()
    {
        scoreText.text = scoreValue.prop.Value.ToString();

        var record = PlayerPrefs.GetInt("highscore", 0);
        // Only a strictly higher score counts as a record; a tie shows the stored best.
        if (scoreValue.prop.Value > record)
        {
            PlayerPrefs.SetInt("highscore", scoreValue.prop.Value);
            newRecordObj.SetActive(true);
            highscoreText.gameObject.SetActive(false);
            asourse.PlayOneShot(newClip);
        }
        else
        {
            newRecordObj.SetActive(false);
            highscoreText.gameObject.SetActive(true);
            asourse.PlayOneShot(loseClip);
            highscoreText.text = "BEST " + record;
        }
        diamondAmout.text = DataStore.Instance.diamond.Value.ToString();
        // Keeps the diamond label following the balance, including the diamonds saved below.
        DataStore.Instance.diamond.Subscribe(t =>
        {
            diamondAmout.text = t.ToString();
        }).AddTo(this);

        // The diamonds are saved on every enable, so they are granted once each time the screen is
        // shown.
        var moneyAmount = Mathf.CeilToInt(scoreValue.prop.Value / gameCfg.diamondRatio);
        DataStore.Instance.SaveDiamond(moneyAmount);

        adPriceText.text = "+" + adsReward.adsDiamond;
        adsBuyDiamondBtn.Init();

        carUpgrade.SetCarData(DataStore.Instance.GetCurrentCarData());
        AnimObj();
    }


    private void OnDisable()
    {
        // Start state for AnimObj: transparent background, score panel at y 700 and restart button
        // at zero scale.
        bg.DOFade(0, 0.1f);
        scoreObj.DOAnchorPosY(700, 0.1f);
        restartBtn.transform.localScale = Vector3.zero;

    }
    void AnimObj()
    {
        bg.DOFade(0.85f, 0.1f);
        scoreObj.DOAnchorPosY(-100, 0.2f).SetEase(Ease.OutElastic);
        restartBtn.transform.DOScale(Vector3.one, 0.2f).SetDelay(0.2f).SetEase(Ease.OutSine);
    }
    void OnHomeBtn()
    {
        if (MainManager.Instance != null)
        {
            MainManager.Instance.SwitchMenu(null);
        }
        nomalSnapshot.TransitionTo(1f);
    }

    void OnGarageBtn()
    {
        if (MainManager.Instance != null)
        {
            MainManager.Instance.SwitchMenu("Garage");
        }
        nomalSnapshot.TransitionTo(1f);
    }
}
