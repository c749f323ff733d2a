/*
 * Plays a weighted random choice of clip and volume: Play takes an entry from GetRandomItem and
 * applies it to the given source.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/AudioWithVolume")]
public class AudioClipVolume : ScriptableObject
{
    public AudioCfgWeight[] clips;

    public void Play(AudioSource source)
    {
        var item = GetRandomItem();
        source.clip = item.clip;
        source.volume = item.volume;
        source.Play();
    }

    /// <summary>
    /// Walks cumulative weights. With weights 1 and 3, the total is 4 and target is 0 to 3; 0 picks
    /// the first entry and 1 to 3 pick the second. If all weights are zero, target is 0 and
    /// clips[0] is returned.
    /// </summary>
    public AudioCfgWeight GetRandomItem()
    {
        var totalWeight = 0;
        for (int i = 0; i < clips.Length; i++)
        {
            totalWeight += clips[i].weight;
        }

        var target = Random.Range(0, totalWeight);
        var current = 0;
        for (int i = 0; i < clips.Length; i++)
        {
            current += clips[i].weight;
            if (target < current)
            {
                return clips[i];
            }
        }
        return clips[0];
    }
}

[System.Serializable]
public class AudioCfgWeight
{
    public AudioClip clip;
    public int weight;
    public float volume;
}
