/*
 * Asset holding a FireControl prefab and one GameObject prefab.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "MapCfg", menuName = "Data/MapCfg", order = 0)]
public class MapCfg : ScriptableObject
{
    public FireControl soapPrefab;
    public GameObject handSomePrefab;
    
}
