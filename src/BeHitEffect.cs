/*
 * Abstract base for hit effects that hold an EffectCfg asset; subclasses implement Init.
 */
using UnityEngine;

public abstract class BeHitEffect : MonoBehaviour {
    public EffectCfg effectCfg;

    public abstract void Init();
}

public abstract class EffectCfg : ScriptableObject {

}
