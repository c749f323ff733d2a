/*
 * Player save data: owned cars with their gas and hp levels, the selected car id and the diamond
 * balance. Purchases and upgrades check and spend diamonds, then save the whole object as
 * encrypted JSON. LoadFromJSONorDefault sets the shared instance from the save file or from a
 * clone of a template asset. Each IsMoneyEnough method applies the checks of its matching action
 * without changing anything.
 */
using System;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

[Serializable]
public class CarData {
    public int id;
    public bool own;
    public int gasLevel;
    public int hpLevel;
}

[CreateAssetMenu(fileName = "DataStore", menuName = "Data/DataStore", order = 0)]
public class DataStore : ScriptableObject {
    public CarData[] carDatas;

    public IntReactiveProperty currentCarId = new IntReactiveProperty();

    public IntReactiveProperty diamond = new IntReactiveProperty();

    public CarData GetCarData(int id) {
        foreach (var carData in carDatas) {
            if (carData.id == id)
                return carData;
        }
        return null;
    }

    public CarData GetCurrentCarData() {
        return GetCarData(currentCarId.Value);
    }

    public void BuyCar(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);

        // Buying needs a known car that is not yet owned; an owned car or a short balance leaves
        // everything unchanged.
        if (carData != null && !carData.own) {
            if (diamond.Value >= carCfg.price) {
                carData.own = true;
                carData.gasLevel = 0;
                carData.hpLevel = 0;
                // Buying also selects the car and resets both upgrade levels to 0 before saving.
                currentCarId.Value = carCfg.id;
                diamond.Value -= carCfg.price;
                SaveToJSON();
            }
        }
    }

    public bool IsMoneyEnoughBuyCar(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);


        if (carData != null && !carData.own) {
            return diamond.Value >= carCfg.price;
        }
        return false;
    }

    public void UpgradeGas(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);

        if (carData != null && carData.own) {
            // Levels index gasCfgs, so the top level is Length - 1; e.g. with 4 entries, levels 0
            // to 2 can still go up, and the cost is taken from the entry at level + 1.
            if (carData.gasLevel < carCfg.gasCfgs.Length - 1) {
                int next = carData.gasLevel + 1;
                var updateCfg = carCfg.gasCfgs[next];
                if (diamond.Value >= updateCfg.diamond) {
                    diamond.Value -= updateCfg.diamond;
                    carData.gasLevel = next;
                    SaveToJSON();
                }
            }
        }
    }

    public bool IsMoneyEnoughUpgradeGas(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);

        if (carData != null && carData.own) {
            if (carData.gasLevel < carCfg.gasCfgs.Length - 1) {
                int next = carData.gasLevel + 1;
                var updateCfg = carCfg.gasCfgs[next];
                return diamond.Value >= updateCfg.diamond;
            }
        }
        return false;
    }

    public void UpgradeHp(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);

        if (carData != null && carData.own) {
            if (carData.hpLevel < carCfg.hpCfgs.Length - 1) {
                int next = carData.hpLevel + 1;
                var updateCfg = carCfg.hpCfgs[next];
                if (diamond.Value >= updateCfg.diamond) {
                    diamond.Value -= updateCfg.diamond;
                    carData.hpLevel = next;
                    SaveToJSON();
                }
            }
        }
    }

    public bool IsMoneyEnoughUpgradeHp(CarCfg carCfg) {
        var carData = GetCarData(carCfg.id);

        if (carData != null && carData.own) {
            if (carData.hpLevel < carCfg.hpCfgs.Length - 1) {
                int next = carData.hpLevel + 1;
                var updateCfg = carCfg.hpCfgs[next];
                return diamond.Value >= updateCfg.diamond;
            }
        }
        return false;
    }

    public void SaveDiamond(int add) {
        diamond.Value += add;
        SaveToJSON();
    }

    /// <summary>
    /// Shared instance, set by the load methods or found lazily.
    /// </summary>
    static DataStore _instance;
    public static DataStore Instance {
        get {
            if (!_instance)
                _instance = UnityEngine.Resources.FindObjectsOfTypeAll<DataStore>().FirstOrDefault();
            return _instance;
        }
    }

    /// <summary>
    /// Appended to the save file name; changing it points to a new path, so earlier saves are not
    /// found and defaults load instead.
    /// </summary>
    static string version = "_0";
    public static void LoadFromJSONorDefault(DataStore temple) {
        var path = Utility.SavedDataPath("CatchCash_DataStore" + version);
        if (File.Exists(path))
            LoadFromJSON(path);
        else {
            Debug.Log("LoadDefault , file not exist" + path);
            InitializeFromDefault(temple);
        }
    }

    static void InitializeFromDefault(DataStore settings) {
        // Clones the template so that changes made during play do not write into the asset.
        _instance = UnityEngine.Object.Instantiate(settings);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    static void LoadFromJSON(string path) {
        Debug.Log("LoadFromJSON " + path);
        if (!_instance) {
            UnityEngine.Object.DestroyImmediate(_instance);
        }

        // Starts from a fresh instance with field defaults, and the decrypted JSON then overwrites
        // only the fields it contains.
        _instance = ScriptableObject.CreateInstance<DataStore>();
        var encodedJSON = System.IO.File.ReadAllText(path);
        var decodedJSON = EncryptorDecryptor.EncryptDecrypt(encodedJSON);
        JsonUtility.FromJsonOverwrite(decodedJSON, _instance);
        _instance.hideFlags = HideFlags.HideAndDontSave;
    }

    public void SaveToJSON() {
        var path = Utility.SavedDataPath("CatchCash_DataStore" + version);
        Debug.LogFormat("Saving DataStore to {0}", path);
        // Serializes this instance to JSON, then encrypts the text with the same call that
        // decrypts it on load.
        var rawJSON = JsonUtility.ToJson(this);
        var encodedJSON = EncryptorDecryptor.EncryptDecrypt(rawJSON);
        var fi = new System.IO.FileInfo(path);
        // Creates the save folder if it is missing, so WriteAllText does not fail on a first save.
        fi.Directory.Create();
        System.IO.File.WriteAllText(path, encodedJSON);
    }
}
