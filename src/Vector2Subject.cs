/*
 * Shared Vector2 Subject; unlike a reactive property, it keeps and replays no current value.
 */
using UnityEngine;
using UniRx;

[CreateAssetMenu(fileName = "Vector2Subject", menuName = "Data/Vector2Subject", order = 0)]
public class Vector2Subject: ScriptableObject {
    public Subject<Vector2> prop = new Subject<Vector2>();
}
