/*
 * Shows a rewarded ad of one type from a button and reports how it ended. Clicks pass through at
 * most once per second, hide the button, and show the ad only if AdsYomob reports it ready. The ad
 * state and ad result streams are combined and kept only while this button's type is the current
 * ad. When the ad closes, a rewarded result is tracked as an AppsFlyer event and forwarded to
 * rewardInterface, and any other result goes to OnNoReward. Start never sets the button's
 * visibility; only Init does.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class AdsButton : MonoBehaviour
{
    public Button adsBtn;
    public AdsType adsType;
    public IAdsReward rewardInterface;

    // Start is called before the first frame update
    void Start()
    {
        if (AdsYomob.Instance != null)
        {
            adsBtn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnAds())
            .AddTo(this);

            // CombineLatest emits only after both subjects have emitted once, then on every change
            // of either, so a new state pairs with the latest result.
            AdsYomob.Instance.stateSubject.CombineLatest(AdsYomob.Instance.resultSubject, Tuple.Create)
            .Where(_ => AdsYomob.Instance.IsCurrent(adsType))
            .Subscribe(t => OnAdsStateChange(t.Item1, t.Item2))
            .AddTo(this);
        }
    }

    public void Init() {
        adsBtn.gameObject.SetActive(AdsYomob.Instance.IsReady(adsType));
    }

    void OnAds() {
        // The button is hidden before the readiness check, so it stays hidden even when no ad is
        // shown.
        adsBtn.gameObject.SetActive(false);
        if (AdsYomob.Instance.IsReady(adsType))
        {
            AdsYomob.Instance.ShowAd(adsType);
        }
    }

    void OnAdsStateChange(AdsState item1, AdsResult item2)
    {
        if (item1== AdsState.Closed)
        {
            if (item2 == AdsResult.Rewarded)
            {
                OnAdsRewarded();
            }
            else
            {
                // Any non-rewarded result on close counts as no reward, not just error or skip.
                OnNoReward();
            }
        }
    }

    void OnAdsRewarded() {
        var eventName = "event_get_reward";
        var eventValue = new Dictionary<string, string>();
        eventValue.Add("type", adsType.ToString());
        AppsFlyer.trackRichEvent(eventName, eventValue);
        if (rewardInterface != null)
        {
            rewardInterface.OnAdsReward();
        }
    }

    void OnNoReward() {
        if (rewardInterface != null)
        {
            rewardInterface.OnNoReward();
        }
    }
}
