/*
 * Shared asset exposing a Unit Subject as an event; subscribers get only later signals.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "UnitValue", menuName = "Data/UnitValue", order = 0)]
public class UnitValue: ScriptableObject {
    public Subject<Unit> prop = new Subject<Unit>();
}
