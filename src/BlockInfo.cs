/*
 * Serializable pair of a transform and its BlockState, for the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockInfo{
    public Transform pt;
    public BlockState state;
}
