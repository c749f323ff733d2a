/*
 * Rewards a watched ad by saving adsDiamond diamonds to the data store; an unrewarded ad gives
 * nothing.
 */
using UnityEngine;

public class AdsEarnDiamond : MonoBehaviour, IAdsReward
{
    public int adsDiamond;

    public void OnAdsReward()
    {
        DataStore.Instance.SaveDiamond(adsDiamond);
    }

    public void OnNoReward()
    {
    }
}
