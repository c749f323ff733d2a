/*
 * Shows the score with a short punch-scale animation on each update. Changes are delayed by a
 * frame and reduced to the last one per frame, while StartWith shows the current score at once
 * before any change arrives.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using DG.Tweening;
public class ScoreUI : MonoBehaviour
{
    public IntValue scoreValue;
    ReactiveProperty<int> scoreDelayed;
    public TextMeshProUGUI scoreText;

    void Start()
    {
        scoreDelayed = scoreValue.prop.ThrottleFrame(1).ToReactiveProperty();
        scoreDelayed.StartWith(scoreValue.prop.Value).Subscribe(delayedScore =>
        {
            scoreText.text = delayedScore.ToString();
            AnimateObj(scoreText.gameObject);
        }).AddTo(this);
    }

    void AnimateObj(GameObject gameObject)
    {
        gameObject.transform.DOPunchScale(Vector3.one * 0.1f, 0.2f, 10).SetEase(Ease.InOutBounce);
    }



}
