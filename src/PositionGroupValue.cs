/*
 * Shared list of live positions. Add creates a reactive property for an object, updates it
 * whenever that transform's position changes (checked every frame), and appends it to props.
 * Tracking stops when the object is destroyed, but its property stays in the list with its last
 * value.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "PositionGroupValue", menuName = "Data/PositionGroupValue", order = 0)]
public class PositionGroupValue : ScriptableObject
{
    public ReactiveCollection<ReactiveProperty<Vector3>> props = new ReactiveCollection<ReactiveProperty<Vector3>>();

    public void Add(GameObject item)
    {
        ReactiveProperty<Vector3> prop = new ReactiveProperty<Vector3>();
        item.transform.ObserveEveryValueChanged(x => x.position)
        .Subscribe(p => prop.Value = p)
        .AddTo(item);

        props.Add(prop);
    }
}
