/*
 * In Awake, each spawn config applies its defaults and then registers its handler on Unity's
 * RemoteSettings.Updated event.
 */
using UnityEngine;

public class RemoteManager: MonoBehaviour
{
    public SpawnPtCfg[] spawnCfgs;

    private void Awake()
    {
        foreach (var spawnCfg in spawnCfgs)
        {
            spawnCfg.SetDefault();
            //使用RemoteSettings.Updated事件执行委托
            RemoteSettings.Updated += spawnCfg.HandleRemoteUpdate;
        }
    }
}
