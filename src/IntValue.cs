/*
 * Shared asset holding a reactive int that components set and observe.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "IntValue", menuName = "Data/IntValue", order = 0)]
public class IntValue : ScriptableObject {
    public IntReactiveProperty prop = new IntReactiveProperty();
}
