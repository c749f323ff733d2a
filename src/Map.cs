/*
 * Init passes one shared disposable to every spawn point, so disposing it ends all their
 * subscriptions together.
 */
using UniRx;
using UnityEngine;

public class Map: MonoBehaviour
{
    public SpawnPt[] spawnPts;

    public void Init(CompositeDisposable disposable)
    {
        Debug.Log(@"Map Init");
        foreach (var sp in spawnPts)
        {
            sp.Init(disposable);
        }
    }
}
