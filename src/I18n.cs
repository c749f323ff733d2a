/*
 * Holds key and text pairs for on-screen strings. Init copies them into a lookup dictionary, where
 * a repeated key keeps the last text and any earlier dictionary is replaced.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class I18nItem
{
    public string key;
    public string text;
}

[CreateAssetMenu(fileName = "I18n", menuName = "Data/I18n", order = 0)]
public class I18n : ScriptableObject
{
    public I18nItem[] items;

    Dictionary<string, string> dic;

    public void Init()
    {
        dic = new Dictionary<string, string>();
        foreach (var item in items)
        {
            dic[item.key] = item.text;
        }
    }
}
