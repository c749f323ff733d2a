/*
 * Fades a full-screen cover image to opaque in 0.3 s when a PreLoading GameState message arrives
 * on the global MessageBroker, and back to transparent on PostLoading; other states are ignored.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;
public class LoadingUI : MonoBehaviour
{
    public Image coverBg;
    void Start()
    {
        MessageBroker.Default.Receive<GameState>().Subscribe(s => OnGameStateChange(s));
    }

    void OnGameStateChange(GameState state)
    {
        if (state == GameState.PreLoading)
        {
            FadeIn();
        }
        else if (state == GameState.PostLoading)
        {
            FadeOut();

        }
    }

    void FadeIn()
    {
        coverBg.DOFade(1, 0.3f);
    }

    void FadeOut()
    {
        coverBg.DOFade(0, 0.3f);
    }
}
