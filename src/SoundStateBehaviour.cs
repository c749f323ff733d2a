using UnityEngine;

public class SoundStateBehaviour : StateMachineBehaviour
{
    public AudioClip clip;
    public bool loop;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Needs an AudioSource on the animator's object, or nothing plays. Each entry restarts the
        // clip.
        AudioSource source = animator.GetComponent<AudioSource>();
        if (source != null)
        {
            source.loop = loop;
            source.clip = clip;
            source.Play();
        }
    }
}
