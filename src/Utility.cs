/*
 * Static helpers that build a save-file path and test a collision's layer against a mask.
 */
using System.IO;
using UnityEngine;

public static class Utility
{
    public static string SavedDataPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public static bool CheckLayer(Collision2D col, LayerMask mask)
    {
        // Bit n of the mask stands for layer n, so layer 3 checks bit value 8.
        return (mask.value & (1 << col.gameObject.layer)) != 0;
    }
}
