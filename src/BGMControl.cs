/*
 * Holds only a reference to the background music source.
 */
using UnityEngine;

public class BGMControl : MonoBehaviour
{
    public AudioSource BgmAudioSource;
}
