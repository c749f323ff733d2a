/*
 * Sets the sprite's _FlashAmount shader property for a few frames, then resets it to 0.
 */
using UnityEngine;
using UniRx;

public class EnemyFlash : MonoBehaviour {
    public float hitflashAmout = 1f;
    public int hitflashFrame = 3;
    SpriteRenderer spr;
    MaterialPropertyBlock mpb;
    int flashAmountId;
    // Use this for initialization
    void Awake() {
        spr = GetComponent<SpriteRenderer>();
        mpb = new MaterialPropertyBlock();
        flashAmountId = Shader.PropertyToID("_FlashAmount");
    }

    public void HitFlash() {
        // Reads the current block first so that other per-renderer properties are kept.
        spr.GetPropertyBlock(mpb);
        mpb.SetFloat(flashAmountId, hitflashAmout);
        spr.SetPropertyBlock(mpb);
        // The delay is counted in frames, not seconds.
        Observable.TimerFrame(hitflashFrame)
            .Subscribe(_ => {
                mpb.SetFloat(flashAmountId, 0);
                spr.SetPropertyBlock(mpb);
            }).AddTo(this);
    }
}
