/*
 * Pushes one color index to every listed SetColor, which swaps its sprite.
 */
using UnityEngine;

public class SetColors : MonoBehaviour
{
    public SetColor[] setters;

    public void Set(int color)
    {
        foreach (var p in setters)
        {
            p.color.Value = color;
        }
    }
}
