/*
 * Revive panel that only exposes streams and subscribes to nothing itself. CountObservable fills
 * the clock from empty to full over time seconds. The relive and start-over buttons give click
 * streams throttled to one click per 10 frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class EndReliveUI : MonoBehaviour
{
    public Image timeClock;
    public float time;
    public AdsButtonObservable adsBtn;
    public Button startOverBtn;
    
    /// <summary>
    /// 准星倒计时
    /// </summary>
    public IObservable<Unit> CountObservable()
    {
        return   Observable.FromCoroutine(StartCount);
    }
    
    public IEnumerator StartCount()
    {
        // Reset to empty so each countdown starts from zero.
        timeClock.fillAmount = 0;
        var myTween = timeClock.DOFillAmount(1, time);
        // 等待动画结束
        yield return myTween.WaitForCompletion();
    }

    public IObservable<Unit> OnReliveClick() {
        // Reads the ad button's raw clicks, not its reward stream, so this fires whether or not an
        // ad is shown.
        return adsBtn.adsBtn
            .OnClickAsObservable()
            .ThrottleFirstFrame(10);
    }


    public IObservable<Unit> OnStartOverClick() {
        return startOverBtn.OnClickAsObservable()
        .ThrottleFirstFrame(10);
    }
}
