/*
 * Holds the overall game state as an asset. gameState starts at BeforeGame. Init builds Update and
 * FixedUpdate tick streams that pass only while the state is InLevel, plus a stream of Restart
 * states. It also republishes every state through MessageBroker. The three streams are null until
 * Init runs.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 游戏总体状态
/// </summary>
[CreateAssetMenu(fileName = "GameStatus", menuName = "Data/GameStatus", order = 0)]
public class GameStatus : ScriptableObject {
    /// <summary>
    /// 游戏状态流
    /// </summary>
    public ReactiveProperty<GameState> gameState = new ReactiveProperty<GameState>(GameState.BeforeGame);

    /// <summary>
    /// 需要每帧更新的状态
    /// </summary>
    public IObservable<long> stayStream;

    /// <summary>
    /// 需要FixUpdate的状态
    /// </summary>
    public IObservable<long> fixStayStream;

    /// <summary>
    /// 重新开始
    /// </summary>
    public IObservable<GameState> restartState;

    /// <summary>
    /// Each call adds another MessageBroker subscription, so a second call publishes every change
    /// twice. The current state is published at once because ReactiveProperty replays it.
    /// </summary>
    public void Init() {
        stayStream = Observable
            .EveryUpdate()
            .Where(_ => gameState.Value == GameState.InLevel);
        fixStayStream = Observable
            .EveryFixedUpdate()
            .Where(_ => gameState.Value == GameState.InLevel);
        //需要重新加载
        restartState = gameState.Where(s => s == GameState.Restart);
        //发送状态变更
        gameState.Subscribe(s => OnStateChange(s));
    }

    void OnStateChange(GameState s) {
        MessageBroker.Default.Publish(s);
    }
}
