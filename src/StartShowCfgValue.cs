/*
 * Shared asset with a reactive show flag and a reactive PlayableAsset, each observable by
 * components.
 */
using UnityEngine;
using UniRx;
using UnityEngine.Playables;

[CreateAssetMenu(fileName = "StartShowCfgValue", menuName = "Data/StartShowCfgValue", order = 0)]
public class StartShowCfgValue : ScriptableObject
{
    public BoolReactiveProperty isShow = new BoolReactiveProperty();
    public ReactiveProperty<PlayableAsset> prop = new ReactiveProperty<PlayableAsset>();
}
