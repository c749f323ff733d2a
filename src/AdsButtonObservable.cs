/*
 * Runs the same ad flow as AdsButton but exposes the outcome as a stream. When the current ad of
 * this type closes, rewardSignal emits true for Rewarded and false for Error or Skip. Any other
 * result emits nothing. Start sets the button's visibility from readiness once, and clicking does
 * not hide it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class AdsButtonObservable : MonoBehaviour
{
    public Button adsBtn;
    public AdsType adsType;
    /// <summary>
    /// A plain Subject keeps no value, so subscribers only see results that arrive after they
    /// subscribe.
    /// </summary>
    Subject<bool> rewardSignal = new Subject<bool>();
    void Start()
    {
        if (AdsYomob.Instance != null)
        {
            adsBtn.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromSeconds(1))
                .Subscribe(_ => OnAds())
                .AddTo(this);


            AdsYomob.Instance.stateSubject.CombineLatest(AdsYomob.Instance.resultSubject, Tuple.Create)
                .Where(_ => AdsYomob.Instance.IsCurrent(adsType))
                .Subscribe(t => OnAdsStateChange(t.Item1, t.Item2))
                .AddTo(this);
            adsBtn.gameObject.SetActive(AdsYomob.Instance.IsReady(adsType));
        }
    }

    /// <summary>
    /// AsObservable hides the Subject, so callers cannot push values into it.
    /// </summary>
    public IObservable<bool> OnAdsClickRewardObservable() {
        return rewardSignal.AsObservable();
    }

    void OnAds()
    {
        if (AdsYomob.Instance.IsReady(adsType))
        {
            AdsYomob.Instance.ShowAd(adsType);
        }
    }

    void OnAdsStateChange(AdsState item1, AdsResult item2)
    {
        if (item1 == AdsState.Closed)
        {
            if (item2 == AdsResult.Rewarded)
            {
                rewardSignal.OnNext(true);
            }
            else if (item2 == AdsResult.Error || item2 == AdsResult.Skip)
            {
                rewardSignal.OnNext(false);
            }
        }
    }
}
