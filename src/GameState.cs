/// <summary>
/// Names each phase a run passes through, from before the game through loading to the end screens.
/// </summary>
public enum GameState
{
    BeforeGame,
    InLevel,
    InLevelPause,
    Restart,
    PreLoading,
    Loading,
    PostLoading,
    EndLose,
    EndLosePause,
    EndWin
}
