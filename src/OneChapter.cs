/*
 * A chapter's ordered maps. With 3 maps, travel count 5 still returns Maps[2], and IsNextChapter
 * turns true from 3.
 */
using UnityEngine;

[System.Serializable]
public class OneChapter
{
    public Map[] Maps;

    public Map GetMapDoorCfg(int travelTime)
    {
        int index = Mathf.Clamp(travelTime, 0, Maps.Length - 1);
        return Maps[index];
    }
    
    public bool IsNextChapter(int travelTime)
    {
        return travelTime >= Maps.Length;
    }
}
