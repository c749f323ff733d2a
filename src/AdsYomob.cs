using UniRx;
using UnityEngine;
using Yomob;

public enum AdsType
{
    relive,
    diamond
}

public enum AdsState
{
    Showing,
    Closed
}

public enum AdsResult
{
    Rewarded,
    Skip,
    Error
}

/// <summary>
/// The game's wrapper around the Yomob ad network.
/// </summary>
public class AdsYomob : MonoBehaviour
{
    public static AdsYomob Instance;

    public Subject<AdsState> stateSubject = new Subject<AdsState>();
    public Subject<AdsResult> resultSubject = new Subject<AdsResult>();

    AdsType currentType;

    void Awake()
    {
        Instance = this;
    }

    public bool IsReady(AdsType type)
    {
        return YomobAds.IsReady(type.ToString());
    }

    public bool IsCurrent(AdsType type)
    {
        return currentType == type;
    }

    public void ShowAd(AdsType type)
    {
        currentType = type;
        stateSubject.OnNext(AdsState.Showing);
        YomobAds.Show(type.ToString(), OnAdClosed);
    }

    void OnAdClosed(bool watched)
    {
        // the result first, so that CombineLatest pairs Closed with this ad's result
        resultSubject.OnNext(watched ? AdsResult.Rewarded : AdsResult.Skip);
        stateSubject.OnNext(AdsState.Closed);
    }
}
