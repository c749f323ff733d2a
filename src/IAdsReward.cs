/// <summary>
/// Callbacks for an ad's outcome: one for a granted reward, one for none.
/// </summary>
public interface IAdsReward
{
    void OnAdsReward();

    void OnNoReward();
}
