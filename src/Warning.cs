/*
 * Drives flashes on a shared material through its _FlashAmount property: a single timed flash, a
 * yoyo pulse lasting a given time, and a pulse with a fade. Awake, OnDisable and the end of a
 * pulse reset it to no flash and white.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;

public class Warning : MonoBehaviour {
    public Material material;

    public float hitflashAmout = 1f;
    public int hitflashFrame = 3;
    int flashAmountId;

    void Awake() {
        flashAmountId = Shader.PropertyToID("_FlashAmount");
        material.SetFloat(flashAmountId, 0f);
        material.color = Color.white;
    }

    void OnDisable() {
        material.SetFloat(flashAmountId, 0f);
        material.color = Color.white;
    }

    public void Flash(float time) {
        material.SetFloat(flashAmountId, 0f);
        // Each loop lasts 0.2 s and alternates between rising to 0.4 and falling back; e.g. time 1
        // gives 5 loops.
        material.DOFloat(0.4f, "_FlashAmount", 0.2f)
            .SetLoops(Mathf.CeilToInt(time / 0.2f), LoopType.Yoyo)
            .onComplete = FlashComplete;
    }
    
    public void HitFlash() {
        material.SetFloat(flashAmountId, hitflashAmout);
        Observable.TimerFrame(hitflashFrame)
            .Subscribe(_ => {
                material.SetFloat("_FlashAmount", 0);
            });
    }

    public void FlashAndFade(float time) {
        Flash(time);
        material.DOFade(0.2f, time);
    }

    private void FlashComplete() {
        material.SetFloat(flashAmountId, 0f);
        material.color = Color.white;
    }
}
