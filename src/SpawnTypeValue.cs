/*
 * Shared asset holding the spawn type requested for the next spawn, which subscribers can observe.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "SpawnTypeValue", menuName = "Data/SpawnTypeValue", order = 0)]
public class SpawnTypeValue : ScriptableObject {
    public ReactiveProperty<SpawnType> prop = new ReactiveProperty<SpawnType>();
}
