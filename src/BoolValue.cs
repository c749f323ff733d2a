/*
 * Shared asset holding a reactive bool that components set and observe.
 */
using UniRx;
using UnityEngine;

[CreateAssetMenu(fileName = "BoolValue", menuName = "Data/BoolValue", order = 0)]
public class BoolValue : ScriptableObject {
    public BoolReactiveProperty prop = new BoolReactiveProperty();
}
