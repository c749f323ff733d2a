/*
 * Publishes itself as a static instance holding a game status and a reactive camera speed that
 * starts at 1.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class CoverManager : MonoBehaviour
{
    public static CoverManager Instance;

    public GameStatus gameStatus;

    public FloatReactiveProperty camSpeed = new FloatReactiveProperty(1);

    private void Awake() {
        Instance = this;
    }
}
