/*
 * Shared position. Init mirrors the source transform's position into prop, checked every frame and
 * set only on change, until the source is destroyed.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "PositionValue", menuName = "Data/PositionValue", order = 0)]
public class PositionValue: ScriptableObject {
    public Vector3ReactiveProperty prop = new Vector3ReactiveProperty();

    public void Init(GameObject source)
    {
        source.transform.ObserveEveryValueChanged(x => x.position)
        .Subscribe(p => prop.Value = p)
        .AddTo(source);
    }
}
