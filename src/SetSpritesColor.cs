/*
 * Tweens the color of every child sprite renderer, including this object's own, over 1 second
 * whenever the color type changes, wrapping the type around the color list.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class SetSpritesColor : MonoBehaviour
{
    public Color[] colors;

    public IntValue colorTypeValue;

    SpriteRenderer[] sps;

    void Awake()
    {
        sps = GetComponentsInChildren<SpriteRenderer>();
        if (colors.Length > 0)
        {
            colorTypeValue.prop.Subscribe( i => OnColorChange(GetColor(i)))
                .AddTo(this);
        }
    }

    /// <summary>
    /// A negative type, or an empty list, falls back to cyan; with 4 colors, type 6 picks index 2.
    /// </summary>
    Color GetColor(int type)
    {
        if (colors.Length > 0 && type >= 0) {
            return colors[type % colors.Length];
        }
        
        return Color.cyan;
    }

    void OnColorChange(Color c)
    {
        for (int i = 0; i < sps.Length; ++i) {
            sps[i].DOColor(c, 1);
        }
    }
}
