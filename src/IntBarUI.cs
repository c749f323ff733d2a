/*
 * Sizes a bar to 128 units of width per point, so 3 hp gives 384; ThrottleFrame(1) applies only
 * the last change within a frame.
 */
using System;
using UniRx;
using UnityEngine;
public class IntBarUI : MonoBehaviour
{
    public IntValue barValue;
    public RectTransform hpBar;
    public void Init(CompositeDisposable disposable)
    {
        barValue.prop.ThrottleFrame(1).Subscribe((int h) => OnHPChange(h)).AddTo(disposable).AddTo(this);
    }

    void OnHPChange(int hp)
    {
        var sdelta = hpBar.sizeDelta;
        sdelta.x = 128 * hp;
        hpBar.sizeDelta = sdelta;
    }
}
