/*
 * Lookup table of car configs by id, plus helpers that read the target value for a car's current
 * gas or hp level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CarCfgDic", menuName = "Car/CarCfgDic", order = 0)]
public class CarCfgDic : ScriptableObject {
    public CarCfg[] cars;

    public CarCfg GetCarCfg(int id) {
        for (int i = 0; i < cars.Length; i++) {
            var cfg = cars[i];
            if (id == cfg.id) {
                return cfg;
            }
        }
        return null;
    }

    public int GetIndex(int id) {
        for (int i = 0; i < cars.Length; i++) {
            if (cars[i].id == id)
                return i;
        }
        // An unknown id falls back to index 0, not -1.
        return 0;
    }

    public int GetGas(CarData carData) {
        var cfg = GetCarCfg(carData.id);

        // A level outside the table gives 0 instead of throwing; e.g. gasLevel 3 with three
        // entries returns 0.
        if (carData.gasLevel >= 0 && carData.gasLevel < cfg.gasCfgs.Length) {
            return cfg.gasCfgs[carData.gasLevel].target;
        }
        return 0;
    }

    public int GetHp(CarData carData) {
        var cfg = GetCarCfg(carData.id);

        if (carData.hpLevel >= 0 && carData.hpLevel < cfg.hpCfgs.Length) {
            return cfg.hpCfgs[carData.hpLevel].target;
        }
        return 0;
    }
}
