/*
 * Per-car price and upgrade tables; each UpdateCfg pairs a diamond cost with a target value.
 */
using UnityEngine;

[System.Serializable]
public class UpdateCfg {
    public int diamond;
    public int target;
}

[CreateAssetMenu(fileName = "CarCfg", menuName = "Car/CarCfg", order = 0)]
public class CarCfg : ScriptableObject {
    public int id;
    public int price;

    public PlayerControl prefab;

    public UpdateCfg[] gasCfgs;
    public UpdateCfg[] hpCfgs;

    public UpdateCfg GetUpdateCfg(UpdateCfg[] cfgs, int l) {
        if (l >= 0 && l < cfgs.Length) {
            return cfgs[l];
        }
        // An out-of-range level gets a fresh entry with zero cost and zero target.
        return new UpdateCfg();
    }
}
