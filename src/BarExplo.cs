/*
 * Shows the explo object for one second whenever a losing game state is broadcast on the message
 * broker.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;

public class BarExplo : MonoBehaviour {
    public GameObject explo;

    void Start() {
        MessageBroker.Default.Receive<GameState>()
            .Where(s => s == GameState.EndLose)
            .Subscribe(_ => {
                OnLose();
            }).AddTo(this);
    }

    private void OnLose() {
        explo.SetActive(true);

        // AddTo disposes the timer together with this component.
        Observable.Timer(TimeSpan.FromSeconds(1))
            .Subscribe(_ => {
                explo.SetActive(false);
            }).AddTo(this);
    }
}
