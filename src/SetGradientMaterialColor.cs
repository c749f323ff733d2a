/*
 * Tweens the gradient material's top and bottom colors over 1 second whenever the color type
 * changes, choosing entries by wrapping the type around each array.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class SetGradientMaterialColor : MonoBehaviour
{
    public Material material;
    public Color[] topColors;
    public Color[] bottomColors;

    public IntValue colorTypeValue;

    // Start is called before the first frame update
    void Start()
    {
        if (topColors.Length > 0 && bottomColors.Length > 0)
        {
            colorTypeValue.prop.Subscribe( i => OnColorChange(i))
                .AddTo(this);
        }
    }

    /// <summary>
    /// The type wraps separately for each array; with 3 top colors, type 4 picks index 1.
    /// Subscribing only when both arrays are non-empty keeps the modulo from dividing by zero.
    /// </summary>
    void OnColorChange(int type)
    {
        var top = topColors[type % topColors.Length];
        var bottom = bottomColors[type % bottomColors.Length];
        material.DOColor(top, "_TopColor", 1);
        material.DOColor(bottom, "_BottomColor", 1);
    }
}
