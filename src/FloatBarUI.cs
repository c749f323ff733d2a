/*
 * Binds an image's fill amount to a float value as a fraction of a fixed max; for example, 30 of
 * 100 oil gives a fill of 0.3.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FloatBarUI : MonoBehaviour
{
    public FloatValue barValue;
    public Image hpBar;

    public void Init(float max, CompositeDisposable disposable)
    {
        barValue.prop.Subscribe((float h) => OnHPChange(h, max)).AddTo(disposable).AddTo(this);
    }

    void OnHPChange(float hp, float max)
    {
        float f = hp / max;
        hpBar.fillAmount = f;
    }
}
