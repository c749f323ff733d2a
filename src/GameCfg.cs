/*
 * Designer-tuned settings: intervals, spawn change ratio, starting speed, diamond ratio and score
 * thresholds, with defaults for the last four.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameCfg", menuName = "GameCfg", order = 0)]
public class GameCfg: ScriptableObject
{
    public float oilInterval;
    public float fixInterval;

    public float skillInterval;
    public float boomInterval;
    public float boomStartScore;

    public float spawnChangeInterval;
    public float spawnChangeRatio;

    public float initSpeed = 15f;
    public float diamondRatio = 10f;

    public int scoreChangeCity = 50;
    public int socreChangeColor = 60;
}
