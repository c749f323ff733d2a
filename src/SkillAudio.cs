/*
 * Switches audio for invincibility. On true it plays the clip and blends to the skill snapshot
 * over 0.2 s; on false it blends back to the normal snapshot. Since subscribing replays the
 * current value, a snapshot is applied at Start.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Audio;

public class SkillAudio : MonoBehaviour
{
    public BoolValue wudiValue;
    public AudioClip clip;
    public AudioSource asource;
    public AudioMixerSnapshot skillSnapshot;
    public AudioMixerSnapshot nomalSnapshot;
    // Start is called before the first frame update
    void Start()
    {
        wudiValue.prop
            .Subscribe(b => OnWudi(b))
            .AddTo(this);
    }

    void OnWudi(bool b) {
        if (b) {
            asource.PlayOneShot(clip);
            skillSnapshot.TransitionTo(0.2f);
        } else {
            nomalSnapshot.TransitionTo(0.2f);
        }
    }
}
