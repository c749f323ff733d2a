/*
 * Shared asset holding a reactive float that components set and observe.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "FloatValue", menuName = "Data/FloatValue", order = 0)]
public class FloatValue : ScriptableObject {
    public FloatReactiveProperty prop = new FloatReactiveProperty();
}
