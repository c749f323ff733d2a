/*
 * Singleton, set in Awake, that shakes the main camera and briefly freezes time as hit feedback.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static CameraShake Instance;
    private Camera mainCamera;
    private void Awake() {
        Instance = this;
        mainCamera = Camera.main;
    }

    public void HitPauseAndCameraShake(float duration,float strength=0.1f,int vibrato=10)
    {
        mainCamera.DOShakePosition(duration, strength, vibrato)
        .SetUpdate(true);

        // Time scale 0 freezes gameplay. The shake (SetUpdate true) and the timer (scheduler that
        // ignores time scale) keep running, and after 0.06 real seconds the scale is set back to
        // 1, even on error.
        Time.timeScale = 0;
        Observable.Timer(TimeSpan.FromSeconds(0.06f), Scheduler.MainThreadIgnoreTimeScale)
        .Subscribe(_ => {
            Time.timeScale = 1;
        }, (ex)=>{
            Time.timeScale = 1;
        });
    }
}
