/*
 * Plays each non-null playable asset pushed into showStream on the director, clearing its isShow
 * flag first; an asset already set at Start plays immediately.
 */
using UnityEngine;
using UnityEngine.Playables;
using UniRx;
using System;

public class StartShow : MonoBehaviour {

  public PlayableDirector director;
  public StartShowCfgValue showStream;

  void Start()
  {
    showStream.prop.Subscribe(cfg =>
    {
      Show(cfg);
    }).AddTo(this);
  }

  void Show(PlayableAsset cfg)
  {
    if (cfg != null)
    {
      showStream.isShow.Value = false;
      director.Play(cfg);
    }
  }
}
