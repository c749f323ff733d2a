/*
 * Activates exactly one background, chosen by the style value modulo the count; e.g. style 5 with
 * 3 backgrounds shows index 2.
 */
using UnityEngine;

public class SwitchBgObj : MonoBehaviour {
    public GameObject[] bgs;
    public IntValue styleValue;

    public void ChangeBg() {
        if (bgs.Length == 0)
            return;

        int current = styleValue.prop.Value % bgs.Length;

        for (int i = 0; i < bgs.Length; i++) {
            bgs[i].SetActive(i == current);
        }
    }
}
