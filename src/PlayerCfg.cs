/*
 * Starting health and oil, and oil drained per second.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerCfg", menuName = "PlayerCfg", order = 0)]
public class PlayerCfg: ScriptableObject
{
    public int initHealth;
    public float initOil;
    public float oilSpeed;
}
