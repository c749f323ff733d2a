/*
 * Spawn settings asset that picks which scrolling object to spawn. A requested special type maps
 * to its own config; otherwise a random number from 0 to 1 chooses gold below 0.25 and a block
 * from 0.25 up. The number is then rescaled into that group for a weighted pick among configs
 * whose minScore the current score reaches. Timing values come from the defaults via SetDefault or
 * from remote settings via HandleRemoteUpdate.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpawnPtCfg", menuName = "SpawnPtCfg", order = 0)]
public class SpawnPtCfg : ScriptableObject {
    public GameStatus gameStatus;
    public IntValue scoreValue;
    public ScrollObjCfg[] gold_objCfgs;
    public ScrollObjCfg[] block_objCfgs;

    [Header("Special boxes")]
    public ScrollObjCfg fixCfg;
    public ScrollObjCfg oilCfg;
    public ScrollObjCfg skillCfg;
    public ScrollObjCfg boomCfg;

    public float default_intervalMin;
    public float default_intervalMax;
    public float default_spawnChangeInterval;
    public float default_spawnChangeRatio;

    /// <summary>
    /// Live values, filled by SetDefault or HandleRemoteUpdate.
    /// </summary>
    [HideInInspector]
    public float intervalMin;
    [HideInInspector]
    public float intervalMax;
    [HideInInspector]
    public float spawnChangeInterval;
    [HideInInspector]
    public float spawnChangeRatio;

    private float goldWeight = 0.25f;

    public string prefix = "SpawnCfg0_";

    public void SetDefault() {
        intervalMin = default_intervalMin;
        intervalMax = default_intervalMax;
        spawnChangeInterval = default_spawnChangeInterval;
        spawnChangeRatio = default_spawnChangeRatio;
    }

    public void HandleRemoteUpdate() {
        // Each key is the prefix plus the field name; a missing key falls back to the default.
        intervalMin = RemoteSettings.GetFloat(prefix + "intervalMin", default_intervalMin);
        intervalMax = RemoteSettings.GetFloat(prefix + "intervalMax", default_intervalMax);
        spawnChangeInterval = RemoteSettings.GetFloat(prefix + "spawnChangeInterval", default_spawnChangeInterval);
        spawnChangeRatio = RemoteSettings.GetFloat(prefix + "spawnChangeRatio", default_spawnChangeRatio);

        Debug.Log($"HandleRemoteUpdate {prefix} {intervalMin} {intervalMax} {spawnChangeInterval} {spawnChangeRatio}");
    }

    public void Init() {
        foreach (var cfg in gold_objCfgs)
            cfg.Init();
        foreach (var cfg in block_objCfgs)
            cfg.Init();
        oilCfg.Init();
        fixCfg.Init();
        skillCfg.Init();
        boomCfg.Init();
    }

    public void Spawn(Vector3 StartPos, Vector3 endPos, SpawnType type) {
        ScrollObjCfg cfg;
        if (type == SpawnType.oil) {
            cfg = oilCfg;
        } else if (type == SpawnType.fix) {
            cfg = fixCfg;
        } else if (type == SpawnType.boom) {
            cfg = boomCfg; 
        } else if (type == SpawnType.skill) {
            cfg = skillCfg;
        } else {
            float thre = GetThreshold();
            cfg = GetObjCfg(thre);
        }

        if (cfg != null) {
            cfg.Spawn(StartPos, endPos);
        }
    }

    private float GetThreshold() {
        // Float Range includes both ends, so 1 is possible and falls in the block group.
        return Random.Range(0f, 1f);
    }
    
    public ScrollObjCfg GetObjCfg(float perline) {
        if (perline >= goldWeight) {
            // Rescales to 0..1 within the block share; e.g. 0.625 gives (0.625 - 0.25) / 0.75 =
            // 0.5.
            return RandomCfg(block_objCfgs, (perline - goldWeight) / (1 - goldWeight));
        } else {
            return RandomCfg(gold_objCfgs, perline / goldWeight);
        }
    }

    private ScrollObjCfg RandomCfg(ScrollObjCfg[] objCfgs, float random) {
        float totalWeight = 0f;
        int currentScore = scoreValue.prop.Value;
        // Sums the weights of configs unlocked by the current score; locked ones take no share.
        for (int i = 0; i < objCfgs.Length; i++) {
            var cfg = objCfgs[i];
            if (currentScore >= cfg.minScore)
                totalWeight += cfg.weight;
        }

        float randomWeight = random * totalWeight;
        float currentWeight = 0f;
        for (int i = 0; i < objCfgs.Length; i++) {
            var cfg = objCfgs[i];
            if (currentScore >= cfg.minScore) {
                currentWeight += cfg.weight;
                // Walks the cumulative weights; e.g. weights 1 and 3 with random 0.5 give a target
                // of 2, so the second config is picked.
                if (currentWeight >= randomWeight)
                    return cfg;
            }
        }
        // Reached when no config is unlocked or the array is empty, and Spawn then does nothing.
        return null;
    }
}
